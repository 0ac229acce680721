// Stand-in for Microsoft.VisualBasic.Compatibility (the VB6 compatibility library): screen twips per pixel.
using System;
using System.Drawing;

namespace Microsoft.VisualBasic.Compatibility.VB6
{
	public static class Support
	{
		public static float TwipsPerPixelX()
		{
			using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
				return 1440f / g.DpiX;
		}

		public static float TwipsPerPixelY()
		{
			using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
				return 1440f / g.DpiY;
		}
	}
}
