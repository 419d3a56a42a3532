/*
 * Holds the application's built-in icons in 16, 20 and 32 pixel sizes, and images handed in by
 * callers, all findable by string key. The static constructor loads three image lists from the
 * class resources, and Init files each built-in image under both its enum value and its enum name.
 * AddImage gives a caller's Bitmap a generated key and a reference count. RemoveImage counts down
 * and sets a removal time when the count reaches zero. RemoveUnusedImages later drops entries
 * whose time has passed. SyncRoot guards the added-image bookkeeping.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;

namespace GarraRa.UI.Resources
{
	public class SharedImages
	{
		public enum Images
		{
			MAIMG_MISC_EMPTY,
			MAIMG_SYSTEM_GLOW_BUTTON,
			MAIMG_SYSTEM_GLOW_CIRCLE,
			MAIMG_SYSTEM_MA_LIGHTING,
			MAIMG_MISC_IMAGEMISSING,
			MAIMG_CONTROL_TREEMINUS,
			MAIMG_CONTROL_TREEPLUS,
			MAIMG_CONTROL_TREECHECKED,
			MAIMG_CONTROL_TREEUNCHECKED,
			MAIMG_DIALOG_ERROR,
			MAIMG_DIALOG_HELP,
			MAIMG_DIALOG_INFO,
			MAIMG_DIALOG_WARNING,
			MAIMG_WINDOW_SETTINGS,
			MAIMG_WINDOW_STAGEVIEW,
			MAIMG_WINDOW_STAGEVIEW_CREATE,
			MAIMG_WINDOW_CAMERAS,
			MAIMG_WINDOW_ASSETS,
			MAIMG_WINDOW_MEDIADATABASE,
			MAIMG_WINDOW_3DOBJECTS,
			MAIMG_WINDOW_PROPERTIES,
			MAIMG_WINDOW_PLUGINSETTINGS,
			MAIMG_WINDOW_POWERSETTINGS,
			MAIMG_WINDOW_3DNAVIGATIONSETTINGS,
			MAIMG_WINDOW_CLOCK,
			MAIMG_WINDOW_CLOSE,
			MAIMG_WINDOW_CONTEXT_MENU_FOCUSED,
			MAIMG_WINDOW_CONTEXT_MENU,
			MAIMG_ELEMENT_ADD,
			MAIMG_WINDOW_COMBO_ARROW,
			MAIMG_ELEMENT_ROOT,
			MAIMG_ELEMENT_GRANDMA1,
			MAIMG_ELEMENT_FILE,
			MAIMG_ELEMENT_FOLDER,
			MAIMG_ELEMENT_FOLDER_OPEN,
			MAIMG_ELEMENT_3DOBJECT,
			MAIMG_ELEMENT_CAMERA,
			MAIMG_ELEMENT_CAMERA_ADD,
			MAIMG_ELEMENT_CAMERA_USE,
			MAIMG_ELEMENT_GROUPOBJECT,
			MAIMG_ELEMENT_GROUPOBJECT_ADD,
			MAIMG_ELEMENT_FIXTURE,
			MAIMG_ELEMENT_MULTIFIXTURE,
			MAIMG_ELEMENT_PLUGIN,
			MAIMG_ELEMENT_PLUGIN_ERROR,
			MAIMG_ELEMENT_PLUGIN_WARNING,
			MAIMG_ELEMENT_MEDIAELEMENT,
			MAIMG_ELEMENT_DRIVE,
			MAIMG_COMMAND_PREVIOUS,
			MAIMG_COMMAND_NEXT,
			MAIMG_COMMAND_UP,
			MAIMG_COMMAND_DOWN,
			MAIMG_COMMAND_LEFT,
			MAIMG_COMMAND_RIGHT,
			MAIMG_COMMAND_CUT,
			MAIMG_COMMAND_COPY,
			MAIMG_COMMAND_PASTE,
			MAIMG_COMMAND_DELETE,
			MAIMG_COMMAND_RENAME,
			MAIMG_COMMAND_REFRESH,
			MAIMG_COMMAND_LOCK,
			MAIMG_COMMAND_SAVEFILE,
			MAIMG_COMMAND_OPENFILE,
			MAIMG_COMMAND_IMPORT,
			MAIMG_COMMAND_RESET,
			MAIMG_COMMAND_UNDO,
			MAIMG_COMMAND_REDO,
			MAIMG_COMMAND_VIEW_SWITCHTOFULLSCREEN,
			MAIMG_COMMAND_VIEW_WINDOWED,
			MAIMG_COMMAND_QUIT,
			MAIMG_COMMAND_VIEW_ON_AIR,
			MAIMG_COMMAND_OPTIMIZECOLUMNS,
			MAIMG_GRANDMA_MANET,
			MAIMG_GRANDMA_MANETHOST,
			MAIMG_GRANDMA_MANETSESSION,
			MAIMG_GRANDMA_SESSIONCREATE,
			MAIMG_GRANDMA_SESSIONJOIN,
			MAIMG_GRANDMA_SESSIONLEAVE,
			MAIMG_MENU_DEVELOPER,
			MAIMG_MENU_SCREEN,
			MAIMG_MENU_SOFTEDGE,
			MAIMG_MENU_MEDIA,
			MAIMG_MENU_VIDEO,
			MAIMG_MENU_SWAP_SCREEN,
			MAIMG_MENU_OPTIONS,
			MAIMG_MENU_CHECKED,
			MAIMG_STATE_DONGLE_NOTFOUND,
			MAIMG_STATE_DONGLE_FOUND,
			MAIMG_STATE_CONNECTION_OFFLINE,
			MAIMG_STATE_CONNECTION_ONLINE,
			MAIMG_STATE_CONNECTION_MASTER,
			MAIMG_STATE_CONNECTION_SLAVE,
			MAIMG_STATE_CONNECTION_SNIFFER,
			MAIMG_STATE_VISIBLE,
			MAIMG_STATE_INVISIBLE,
			MAIMG_ELEMENT_MATERIAL,
			MAIMG_WINDOW_MATERIAL,
			MAIMG_ELEMENT_GRANDMA2,
			MAIMG_MISC_FLEFT,
			MAIMG_MISC_LEFT,
			MAIMG_MISC_STOP,
			MAIMG_MISC_RIGHT,
			MAIMG_MISC_FRIGHT,
			MAIMG_MISC_PAUSE,
			MAIMG_MISC_FILTER,
			MAIMG_WINDOW_DIAGNOSTICS,
			MAIMG_COMMAND_SENDMAIL,
			MAIMG_COMMAND_CLONE,
			MAIMG_WINDOW_CLONE,
			MAIMG_WINDOW_IMPORT,
			MAIMG_KEY_BACKSPACE,
			MAIMG_KEY_CAPSLOCK,
			MAIMG_KEY_SHIFT,
			MAIMG_KEY_TAB,
			MAIMG_ELEMENT_DEL,
			MAIMG_END,
			MAIMG_POS1,
			MAIMG_WINDOW_ARRANGEMENT,
			MAIMG_COMMAND_SELECTCHILDREN,
			MAIMG_COMMAND_SELECTPARENT,
			MAIMG_STATE_CAMERASPANNING,
			MAIMG_COMMAND_NEWFILE,
			MAIMG_GRANDMA_INVITE_ENABLED,
			MAIMG_COMMAND_EXPORT,
			MAIMG_STATE_SYNCSELECTION,
			MAIMG_STATE_FOLLOWMODE_ON,
			MAIMG_STATE_FOLLOWMODE_OFF,
			MAIMG_STATE_MOVE,
			MAIMG_STATE_ROTATE,
			MAIMG_STATE_COORDINATESYSTEM_OBJECT,
			MAIMG_STATE_COORDINATESYSTEM_WORLD,
			MAIMG_ELEMENT_UNITS,
			MAIMG_WINDOW_SCREENSHOT,
			MAIMG_DIALOG_QUESTION,
			MAIMG_ELEMENT_USER,
			MAIMG_COMMAND_LOGIN,
			MAIMG_STATE_FOLLOWINTOBLIND,
			MAIMG_STATE_CHECKED,
            MAIMG_CONTROL_SIZEGRIP,
			MAIMG_VIDEO_GO_ONAIR,
			MAIMG_VIDEO_VIEW_WINDOWED,
			MAIMG_VIDEO_VIEW_FULLSCREEN,
			MAIMG_ELEMENT_GROUPOBJECT_ADDPARENT,
			MAIMG_STATE_CAMERA_STEPTHROUGH_ON,
			MAIMG_STATE_CAMERA_STEPTHROUGH_OFF,
			MAIMG_STATE_VIEW_GRID,
			MAIMG_STATE_VIEW_ICON,
			MAIMG_STATE_CONNECTION_ADMINISTRATOR,
			MAIMG_STATE_SCALE,
			MAIMG_STATE_BLIND_DISABLED,
			MAIMG_STATE_BLIND_ENABLED,
			MAIMG_STATE_BLIND_ACTIVE,
			MAIMG_WINDOW_VIDEOIN_GRAPHICBOARD,
			MAIMG_WINDOW_VIDEOIN_STREAM,
			MAIMG_WINDOW_VIDEOIN_FILTER,
			MAIMG_WINDOW_VIDEOIN_CROSSBAR,
			MAIMG_WINDOW_VIDEOIN_TV,
			MAIMG_GRANDMA_INVITE_DISABLED,
			MAIMG_WINDOW_VIDEOPLAYER,
			MAIMG_COMMAND_PLAY,
			MAIMG_ELEMENT_TEXTURE_EMBEDDED,
			MAIMG_ELEMENT_TEXTURE_FILE,
			MAIMG_ELEMENT_TEXTURE_VPU,
			MAIMG_ELEMENT_TEXTURE_FIXTURE,
			MAIMG_COMMAND_INCREMENT,
			MAIMG_COMMAND_DECREMENT,
			MAIMG_STATE_LASSO_SELECT,
			MAIMG_ELEMENT_STEREOSCOPICVIEW,
			MAIMG_COMMAND_SAVEFILEAS,
			MAIMG_COMMAND_SAVEFILEENUM,
			MAIMG_ELEMENT_WORLD,
			MAIMG_ELEMENT_WORLD_PART,
			MAIMG_ELEMENT_STREAMING_VERSION,
			MAIMG_COMMAND_TO_SCREEN_1,
			MAIMG_COMMAND_TO_SCREEN_2,
			MAIMG_STATE_MORE_UP,
			MAIMG_STATE_MORE_DOWN,
			MAIMG_CONTROL_SLIDER_MORE,
			MAIMG_COMMAND_ZOOM_IN,
			MAIMG_COMMAND_ZOOM_OUT,
			MAIMG_COMMAND_RECORD,
			MAIMG_STATE_FOLLOW_TIME,
			MAIMG_STATE_SELECTABLE,
			MAIMG_STATE_NOT_SELECTABLE,
			MAIMG_STATE_ISGHOST,
			MAIMG_STATE_ISNOTGHOST,
			MAIMG_WINDOW_COMMANDLINE,
			MAIMG_MISC_TESTRASTER,
			MAIMG_TIMECODE_OFF,
			MAIMG_TIMECODE_ON,
			MAIMG_TIMECODE_GO_BACK,
			MAIMG_TIMECODE_PAUSE,
			MAIMG_TIMECODE_GO_FORWARD,
			MAIMG_TIMECODE_GOTO,
			MAIMG_TIMECODE_FLASH_UP,
			MAIMG_TIMECODE_FLASH_UP_RELEASE,
			MAIMG_TIMECODE_FLASH_DOWN,
			MAIMG_TIMECODE_FLASH_DOWN_RELEASE,
			MAIMG_TIMECODE_KILL,
			MAIMG_TIMECODE_XFADE_UP,
			MAIMG_TIMECODE_XFADE_DOWN,
			MAIMG_TIMECODE_XFADE_END,
			MAIMG_TIMECODE_UNKNOWN_EVENT,
			MAIMG_ELEMENT_MIDI,
			MAIMG_ELEMENT_SMPTE,
			MAIMG_COMMAND_ZOOM_ALL,
			MAIMG_AUDIO,
			MAIMG_COMMAND_LOCK_OPEN,
			MAIMG_CONTROL_LISTITEM,
			MAIMG_ELEMENT_LANGUAGE,
			MAIMG_COMMAND_NEXT_PAGE,
			MAIMG_COMMAND_PREVIOUS_PAGE,
			MAIMG_COMMAND_SKIP_PLUS,
			MAIMG_COMMAND_SKIP_MINUS,
			MAIMG_CONTROL_SORT_ASC,
			MAIMG_CONTROL_SORT_DESC,
			MAIMG_COMMAND_ADD_RECT,
			MAIMG_COMMAND_ADD_TEXT,
			MAIMG_MODULECLASS_NONE,
			MAIMG_MODULECLASS_MIRROR,
			MAIMG_MODULECLASS_HEADMOVER,
			MAIMG_MODULECLASS_CONVENTIONAL,
			MAIMG_MODULECLASS_LED,
			MAIMG_MODULECLASS_KEYSTONE,
			MAIMG_MODULECLASS_EFFECT_MASTER,
			MAIMG_MODULECLASS_LAYER,
			MAIMG_MODULECLASS_OUTPUT,
			MAIMG_MODULECLASS_SPLITSCREEN,
			MAIMG_MODULECLASS_MOVINGPATH,
			MAIMG_MODULECLASS_MASTER,
			MAIMG_MODULECLASS_BITMAP_LAYER,
			MAIMG_COMMAND_SEARCH,
			MAIMG_STATE_FOLLOWINTOPREVIEW,
			MAIMG_WARPER_FACES,
			MAIMG_WARPER_POINTS,
			MAIMG_WARPER_ROW,
			MAIMG_WARPER_COLUMN,
			MAIMG_WARPER_CONTROL,
			MAIMG_TIMECODE_RECORD_ALLOWED,
			MAIMG_TIMECODE_RECORD_DISALLOWED,
			MAIMG_TIMECODE_PLAYBACK_ALLOWED,
			MAIMG_TIMECODE_PLAYBACK_DISALLOWED,
			MAIMG_GREEN_LED,
			MAIMG_PM_HIGHLIGHT,
			MAIMG_STORE_ALIGNMENT,
			MAIMG_RESET_WINDOWS,
			MAIMG_CHANNELS,
			MAIMG_COMMAND_ZOOM_RESET,
			MAIMG_MEDIASERVER_EXCLAMATION,
			MAIMG_ELEMENT_TEXTURE_MEDIASERVER,
			MAIMG_CITP_VIDEO_STREAMS_MONITOR,
			MAIMG_STATE_GRAY_CHECKMARK,
			MAIMG_FILE_WHITE,
			MAIMG_ELEMENT_CAMERA_CONTROLLER,
            MAIMG_ELEMENT_DOT2,
            MAIMG_SELECT_DEFAULT_CAMERA
        }

		/// <summary>
		/// Bundles one source image with its copies at the three tool sizes; ScaledImages is
		/// indexed by the int value of ToolImageSize.
		/// </summary>
		private class ImageGroup: IDisposable
		{
			public Image OriginalImage;
			public Image[] ScaledImages;

			public ImageGroup()
			{
				ScaledImages = new Image[3];
			}

			/// <summary>
			/// Builds all three sizes up front from one Bitmap, so GetImage never scales on demand.
			/// </summary>
			public ImageGroup(Bitmap original): this()
			{
				OriginalImage = original;
				ScaledImages[(int) ToolImageSize._16] = GetScaledImage(original, 16);
				ScaledImages[(int) ToolImageSize._20] = GetScaledImage(original, 20);
				ScaledImages[(int) ToolImageSize._32] = GetScaledImage(original, 32);
			}

			/// <summary>
			/// Returns src itself when it is already exactly size by size, for example a 16x16
			/// source at size 16; otherwise it builds a new thumbnail. Dispose relies on this
			/// sharing.
			/// </summary>
			private Bitmap GetScaledImage(Bitmap src, int size)
			{
				if (src.Size.Width == size && src.Size.Height == size)
				{
					return src;
				}

				Bitmap ret = GraphicTools.CreateThumbnail(src, false, new Size(size, size), false);
				return ret;
			}

			public Image GetImage(ToolImageSize size)
			{
				return ScaledImages[(int) size];
			}

			/// <summary>
			/// Disposes only the scaled copies and skips any slot that is the original, because the
			/// original belongs to whoever supplied it. After the first call ScaledImages is null,
			/// so a second call does nothing.
			/// </summary>
			public void Dispose()
			{
				if (ScaledImages != null)
				{
					foreach (Image image in ScaledImages)
					{
						if ((image != null) && (image != OriginalImage))
						{
							image.Dispose();
						}
					}
					ScaledImages = null;
				}
			}
		}

		/// <summary>
		/// Bookkeeping for one caller-added image: its generated key, how many AddImage calls are
		/// still unmatched, and when a zero-count entry may be purged. MaxValue means no purge is
		/// scheduled.
		/// </summary>
		private class AddImageInfo
		{
			public string Key;
			public int RefCount;
			public DateTime RemoveAt = DateTime.MaxValue;
		}

		/// <summary>
		/// The lock taken by AddImage, both RemoveImage overloads and RemoveUnusedImages. It is
		/// public so callers can hold the same lock.
		/// </summary>
		public static object SyncRoot { get { return m_syncRoot; } }

		private static object m_syncRoot = new object();

		/// <summary>
		/// Source of the numeric part of generated keys. It only increases, so a key is never
		/// handed out twice within a run.
		/// </summary>
		private static uint m_keyCounter = 0;
		/// <summary>
		/// Keyed by image instance, so adding the same object again reuses its entry and key.
		/// </summary>
		private static Dictionary<Image, AddImageInfo> m_addedImages = new Dictionary<Image, AddImageInfo>();

		/// <summary>
		/// Lookup for every image: enum names from Init and "//N" keys from AddImage.
		/// </summary>
		private static Dictionary<string, ImageGroup> m_allImagesByString = new Dictionary<string, ImageGroup>();

		private static Dictionary<Images, ImageGroup> m_sharedImagesByEnum = new Dictionary<Images, ImageGroup>();

		public const Images ImageMissingKey = Images.MAIMG_MISC_IMAGEMISSING;

		private static ImageList m_images_32;
		private static ImageList m_images_20;
		private static ImageList m_images_16;

		/// <summary>
		/// The enum's numeric value is used as the index into all three image lists. The enum order
		/// must therefore match the image order in each list, or every later icon shifts. After all
		/// values have been read, the lists are disposed and set through MyDisposable, and nothing
		/// reads them again.
		/// </summary>
		private static void Init()
		{
			foreach (Images iter in Enum.GetValues(typeof(Images)))
			{
				int id = (int) iter;
				ImageGroup group = new ImageGroup();
				group.OriginalImage = m_images_32.Images[id];
				group.ScaledImages = new Image[3];
				group.ScaledImages[(int) ToolImageSize._32] = group.OriginalImage;
				group.ScaledImages[(int) ToolImageSize._20] = m_images_20.Images[id];
				group.ScaledImages[(int) ToolImageSize._16] = m_images_16.Images[id];

				string key = iter.ToString();
				m_allImagesByString.Add(key, group);
				m_sharedImagesByEnum.Add(iter, group);
			}

			MyDisposable.Dispose(ref m_images_32);
			MyDisposable.Dispose(ref m_images_20);
			MyDisposable.Dispose(ref m_images_16);
		}

		/// <summary>
		/// The three ImageLists must be filled from the resources before Init runs, because Init
		/// reads them by index.
		/// </summary>
		static SharedImages()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SharedImages));
			m_images_32 = new ImageList();
			m_images_32.ImageStream = (ImageListStreamer) (resources.GetObject("images_32.ImageStream"));
			m_images_20 = new ImageList();
			m_images_20.ImageStream = (ImageListStreamer) (resources.GetObject("images_20.ImageStream"));
			m_images_16 = new ImageList();
			m_images_16.ImageStream = (ImageListStreamer) (resources.GetObject("images_16.ImageStream"));

			Init();
		}
		
		/// <summary>
		/// Picks the smallest tool size that covers the larger side. For example, 18x12 gives 18
		/// and so _20, 40x10 gives _32, and zero or negative sizes give _16.
		/// </summary>
		public static ToolImageSize GetBestImageSize(int destWidth, int destHeight)
		{
			int maxSize = Math.Max(destWidth, destHeight);
			if (maxSize <= 16)
			{
				return ToolImageSize._16;
			}
			if (maxSize <= 20)
			{
				return ToolImageSize._20;
			}
			return ToolImageSize._32;
		}

		/// <summary>
		/// Maps a message type to its dialog icon. Any type not listed, or a lookup that returns
		/// null, falls back to the image-missing icon, so the result is never null while that icon
		/// exists.
		/// </summary>
		public static Image GetImage(ToolImageSize size, MessageType messageType)
		{
			Image ret = null;

			switch (messageType)
			{
				case MessageType.Info:
				{
					ret = GetImage(size, Images.MAIMG_DIALOG_INFO);
					break;
				}
				case MessageType.Error:
				{
					ret = GetImage(size, Images.MAIMG_DIALOG_ERROR);
					break;
				}
				case MessageType.Help:
				{
					ret = GetImage(size, Images.MAIMG_DIALOG_HELP);
					break;
				}
				case MessageType.Warning:
				{
					ret = GetImage(size, Images.MAIMG_DIALOG_WARNING);
					break;
				}
				case MessageType.Question:
				{
					ret = GetImage(size, Images.MAIMG_DIALOG_QUESTION);
					break;
				}
			}

			if (ret == null)
			{
				ret = GetImage(size, Images.MAIMG_MISC_IMAGEMISSING);
			}
			return ret;
		}

		public static Image GetImage(ToolImageSize size, Images imageType)
		{
			ImageGroup imageGroup;
			if (m_sharedImagesByEnum.TryGetValue(imageType, out imageGroup))
			{
				return imageGroup.GetImage(size);
			}
			return null;
		}

		/// <summary>
		/// Works for both key forms: enum names such as "MAIMG_DIALOG_INFO", and keys returned by
		/// AddImage. Returns null for an unknown or purged key.
		/// </summary>
		public static Image GetImage(ToolImageSize size, string imageKey)
		{
			ImageGroup imageGroup;
			if (m_allImagesByString.TryGetValue(imageKey, out imageGroup))
			{
				return imageGroup.GetImage(size);
			}
			return null;
		}

		// Returns the new key to the added image. Multiple calls to AddImage, that use the same image instance, return the same key.
		public static string AddImage(Image image)
		{
			lock (SyncRoot)
			{
				AddImageInfo addImageInfo;
				m_addedImages.TryGetValue(image, out addImageInfo);

				if (addImageInfo == null)
				{
					// Only Bitmaps can be scaled into an ImageGroup. Any other Image type gets
					// null and is not counted.
					Bitmap bmp = image as Bitmap;
					if (bmp == null)
					{
						return null;
					}

					addImageInfo = new AddImageInfo();
					// Keys are "//" plus the counter, for example "//0" and then "//1", which
					// keeps them apart from the enum-name keys.
					addImageInfo.Key = "//" + m_keyCounter++;
					m_allImagesByString.Add(addImageInfo.Key, new ImageGroup(bmp));
					m_addedImages.Add(image, addImageInfo);
				}
				// Runs for new and existing entries alike. A re-add after the count fell to zero
				// brings it back to 1, and the purge skips it even though RemoveAt is still set.
				addImageInfo.RefCount++;
				return addImageInfo.Key;
			}
		}

		/// <summary>
		/// Resolves the key to the group's OriginalImage, which is the same Bitmap instance that
		/// AddImage stored. Built-in keys have no entry in m_addedImages, so for them this does
		/// nothing.
		/// </summary>
		public static void RemoveImage(string key)
		{
			ImageGroup imageGroup;
			lock (SyncRoot)
			{
				m_allImagesByString.TryGetValue(key, out imageGroup);
				if (imageGroup != null)
				{
					RemoveImage(imageGroup.OriginalImage);
				}
			}
		}

		/// <summary>
		/// Images never passed to AddImage are ignored.
		/// </summary>
		public static void RemoveImage(Image image)
		{
			lock (SyncRoot)
			{
				AddImageInfo addImageInfo;
				m_addedImages.TryGetValue(image, out addImageInfo);

				if (addImageInfo != null)
				{
					if (!addImageInfo.Key.StartsWith("//"))
					{
						// A shared image
						return;
					}

					// Guards against unbalanced calls: a count already at zero throws rather than
					// going negative.
					if (addImageInfo.RefCount == 0)
					{
						throw new Exception("RemoveImage called more often than AddImage for " + addImageInfo.Key);
					}

					addImageInfo.RefCount--;
					if (addImageInfo.RefCount == 0)
					{
						// The entry stays findable by its key until RemoveUnusedImages runs after
						// this time. For example, a count reaching zero at 12:00 makes the entry
						// purgeable from 12:10.
						addImageInfo.RemoveAt = DateTime.Now.AddMinutes(10);
					}
				}
			}
		}

		/// <summary>
		/// Purges zero-count entries whose removal time has passed and returns how many it purged.
		/// </summary>
		public static int RemoveUnusedImages()
		{
			lock (SyncRoot)
			{
				DateTime now = DateTime.Now;
				List<Image> toRemove = new List<Image>();
				// Matches are gathered first and removed in a second loop, because removing from a
				// Dictionary while enumerating it throws InvalidOperationException.
				foreach (Image image in m_addedImages.Keys)
				{
					AddImageInfo addImageInfo = m_addedImages[image];
					if ((addImageInfo.RefCount == 0) && (addImageInfo.RemoveAt < now))
					{
						toRemove.Add(image);
					}
				}
				foreach (Image image in toRemove)
				{
					AddImageInfo addImageInfo = m_addedImages[image];
					m_addedImages.Remove(image);
					m_allImagesByString[addImageInfo.Key].Dispose();
					m_allImagesByString.Remove(addImageInfo.Key);
				}

				return toRemove.Count;
			}
		}
	}
}
