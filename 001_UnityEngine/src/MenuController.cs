/*
 * Sets flat ambient lighting on load, choosing the demo or the release colour from serialized
 * fields by the demo flag.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class MenuController : MonoBehaviour
{
	[SerializeField]
	private Color demoAmbientColor; 
		
	[SerializeField]
	private Color releaseAmbientColor = Color.white; 

	private void Awake()
	{
		RenderSettings.ambientMode = AmbientMode.Flat;
		RenderSettings.ambientLight = Defines.isDemo ? demoAmbientColor : releaseAmbientColor;
	}
}
