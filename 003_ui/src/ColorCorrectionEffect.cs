/*
 * Image effect that hands a ramp texture to the base class's material and blits each rendered
 * frame through that material.
 */
using UnityEngine;
using UnityEngine.Serialization;



[ExecuteInEditMode]
[AddComponentMenu ("Image Effects/Color Correction (Ramp)")]
public class ColorCorrectionEffect : ImageEffectBase {
	public Texture textureRamp;
	
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		material.SetTexture ("_RampTex", textureRamp);
		Graphics.Blit (source, destination, material);
	}
}
