/*
 * Declares a callback type that takes native pointers, an output Bitmap, a pixel rectangle, an
 * integer status and a parameter object, and returns nothing.
 */
using System;
using System.Drawing;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Main.MainProcess
{
	public delegate void funcImageEditEndPtr(IntPtr cpInputImage, IntPtr cpLensInfo, Bitmap bmOutputImage, stRECT rcInputImagePixel, IntPtr cpCamFile, int returnStatus, FuncImagePram param);
}
