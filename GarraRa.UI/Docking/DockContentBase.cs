using System.Drawing;
using GarraRa.Drawing;
using GarraRa.UI.Resources;
using WeifenLuo.WinFormsUI.Docking;

namespace GarraRa.UI.Docking
{
	/// <summary> Base of the dockable windows: a <see cref="DockContent" /> whose window and tab icon is one of the shared images. </summary>
	public class DockContentBase : DockContent
	{
		public DockContentBase(SharedImages.Images image)
		{
			Bitmap bitmap = SharedImages.GetImage(ToolImageSize._16, image) as Bitmap;
			if (bitmap != null)
				Icon = DrawingTools.ToIcon(bitmap);
		}
	}
}
