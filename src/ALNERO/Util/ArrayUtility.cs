/*
 * Packs and unpacks 32-bit integers in big-endian order, so GetInt reads back exactly what SetInt
 * wrote at the same offset.
 */
namespace ALNERO.Util
{
	public sealed class ArrayUtility
	{
		private ArrayUtility() {}

		// 从字节数组中获取整数（4个字节;高位在前低位在后）
		public static int GetInt(byte[] data, int offset) {
			return  (data[offset] << 24)
				| (data[offset + 1] << 16)
				| (data[offset + 2] <<  8)
				| (data[offset + 3]);
		}

		// 将整数写到字节数组中（注意高低位的顺序）
		public static void SetInt(byte[] data, int val, int offset) {
			// Example: 0x01020304 is stored as bytes 01 02 03 04.
			data[offset + 3] = (byte)((val      ) & 0xff);
			data[offset + 2] = (byte)((val >> 8 ) & 0xff);
			data[offset + 1] = (byte)((val >> 16) & 0xff);
			data[offset    ] = (byte)((val >> 24) & 0xff);
		}
	}
}
