// Stand-in for Unity's Texture2D and TextureFormat: no pixels; EncodeToPNG gives a valid 1x1 blank PNG, LoadImage reads a PNG's size.
namespace UnityEngine
{
	public enum TextureFormat { RGB24 }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

		public void ReadPixels(Rect source, int destX, int destY) { }

		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			return (byte[])Application.BlankPng.Clone();
		}

		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P')
				return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
	}
}
