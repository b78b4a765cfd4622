/*
 * Fits a background quad to each newly created roguelike map. When rooms are created, it moves to
 * the centre of the map bounds while keeping its own depth, scales to one and a half times their
 * size, and picks a texture from the list using the run seed. It subscribes in Awake and
 * unsubscribes in OnDestroy, so a destroyed object is not called.
 */
using System.Collections.Generic;
using UnityEngine;

public class RogueLikeBackground : MonoBehaviour
{
    [SerializeField]
    private QuadBackground quadBackground;
    [SerializeField]
    private List<Texture2D> randomTextures;

    private void Awake()
    {
        RogueLikeController.onRoomsCreated += OnRoomsCreated;
    }

    private void OnDestroy()
    {
        RogueLikeController.onRoomsCreated -= OnRoomsCreated;
    }

    private void OnRoomsCreated(Vector2 startPos, Vector2 lastPos, Bounds bounds)
    {
        var position = new Vector3(bounds.center.x, bounds.center.y, transform.position.z);
        // Example: bounds of 20 by 10 give a scale of 30 by 15, and the z scale is also the bounds
        // depth times 1.5.
        var scale = bounds.size * 1.5f;
        transform.position = position;
        transform.localScale = scale;

        var randomTexture = randomTextures.Random(RogueLikeController.Seed);
        // A null texture or an unassigned quad leaves the current texture in place.
        if (randomTexture != null && quadBackground != null)
        {
            quadBackground.SetTexture(randomTexture);
        }
    }
}
