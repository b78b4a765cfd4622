/*
 * Asset data for CameraPixelPerfect: the pixels-per-unit scale and the exact resolutions at which
 * that camera doubles its orthographic size.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "CameraPixelPerfectProfile", menuName = "Camera Pixel Perfect Profile", order = 102)]
public class CameraPixelPerfectProfile : ScriptableObject {
	[SerializeField] public List<ScreenSize> doubleSizeResolutions;
	[SerializeField] public int pixelPerUnit = 100;
}
