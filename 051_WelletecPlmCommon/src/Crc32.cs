using System.IO;

namespace Welletec.Plm.Common
{
	/// <summary>
	/// CRC-32 (IEEE 802.3, reflected polynomial 0xEDB88320), as zip and PNG use it.
	/// </summary>
	public static class Crc32
	{
		private static readonly uint[] Table = CreateTable();

		private static uint[] CreateTable()
		{
			var table = new uint[256];
			for (uint i = 0; i < 256; i++)
			{
				var c = i;
				for (var k = 0; k < 8; k++)
					c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				table[i] = c;
			}
			return table;
		}

		public static uint Update(uint crc, byte[] buffer, int offset, int count)
		{
			crc = ~crc;
			for (var i = offset; i < offset + count; i++)
				crc = Table[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
			return ~crc;
		}

		public static uint ComputeHash(byte[] buffer) => Update(0, buffer, 0, buffer.Length);

		public static uint ComputeHash(Stream stream)
		{
			var buffer = new byte[81920];
			uint crc = 0;
			int read;
			while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
				crc = Update(crc, buffer, 0, read);
			return crc;
		}
	}
}
