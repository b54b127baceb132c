/*
 * Camera image effect that blends a bleach-bypass look over the rendered frame, scaled by Amount
 * through the material's _Amount property.
 */
using UnityEngine;
using System;

namespace Colorful
{
	[ExecuteInEditMode]
	[AddComponentMenu("Colorful FX/Color Correction/Bleach Bypass")]
	[HelpURL("http://www.thomashourdel.com/colorful/doc/color-correction/bleach-bypass.html")]
	public class BleachBypass : BaseEffect
	{
		[Tooltip("Blending factor."), Range(0f, 1f)]
		public float Amount = 1f;

		protected override void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            // At zero or below the frame is copied unchanged and the shader is skipped.
            if (Amount <= 0f)
            {
                Graphics.Blit(source, destination);
                return;
            }

            Material.SetFloat("_Amount", Amount);
            Graphics.Blit(source, destination, Material);
        }
	}
}
