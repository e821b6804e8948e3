/*
 * Builds one message: the constructor reserves the 8-byte header and starts the writer after it,
 * so body writes land behind it, and ToArray fills the header in once the final size is known.
 */
using System.IO;
using ALNERO.Util;

namespace ALNERO.Network
{
	// 消息包：8字节包头（长度不含自身4字节，消息类型；高位在前）加包体
	public class Packet
	{
		public const int HeaderSize = 8;

		private readonly MemoryStream m_stream = new MemoryStream();
		private readonly int m_msgType;

		public Packet(int msgType)
		{
			m_msgType = msgType;
			m_stream.SetLength(HeaderSize);
			m_stream.Position = HeaderSize;
			Writer = new BinaryWriter(m_stream);
		}

		// 包体写入器
		public BinaryWriter Writer { get; private set; }

		// 填好包头后返回整个包
		public byte[] ToArray()
		{
			byte[] data = m_stream.ToArray();
			ArrayUtility.SetInt(data, data.Length - 4, 0);
			ArrayUtility.SetInt(data, m_msgType, 4);
			return data;
		}
	}
}
