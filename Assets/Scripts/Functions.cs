/*
 * Holds modulo helpers, plus a matching writer and reader for 2D byte arrays in a shared byte
 * buffer. The format is two Int32 dimensions from BitConverter, in platform byte order, followed
 * by the cells in row-major order. Offsets pass by ref so several calls can chain through one
 * buffer. The caller sizes the buffer, which needs 8 + rows × cols bytes for each array.
 */
using UnityEngine;
using System;

public class Functions {
	public static float Mod(float x, float m) {
		// Adding m brings negative remainders into [0, m); for example, Mod(-1, 5) is (-1 + 5) % 5
		// = 4.
		return (x % m + m) % m;
	}
	
	public static int ModInt(int x, int m) {
		return (x % m + m) % m;
	}

	public static void Serialize2DByteArray(byte[] mainData, byte[,] data, ref int offset) { 
		// length
		int length = data.GetLength(0); int length2 = data.GetLength(1);
		
		Byte[] len1 = BitConverter.GetBytes(length);
		Byte[] len2 = BitConverter.GetBytes(length2);
		
		AddToBytesArray(mainData, len1, ref offset);
		AddToBytesArray(mainData, len2, ref offset);
		
		for(int i = 0; i < length; i++) {
			for(int j = 0; j < length2; j++) {
				mainData[offset++] = data[i, j];
			}
		}
	}
	
	public static void AddToBytesArray(byte[] mainData, byte[] newData, ref int startIndex) {
		for(int i = 0; i < newData.Length; i++) {
			mainData[i + startIndex] = newData[i];
		}
		
		// Leaves startIndex just past the copied bytes, ready for the next write.
		startIndex = startIndex + newData.Length;
	}

	public static byte[,] Deserialize2DByteArray(byte[] mainData, ref int offset) {
		int length = BitConverter.ToInt32(mainData, offset); offset += 4; 
		int length2 = BitConverter.ToInt32(mainData, offset); offset += 4; 
		
		// The dimensions come from the buffer, so the reader must start at the same offset the
		// writer used.
		byte[,] arr = new byte[length, length2];
		
		for(int i = 0; i < length; i++) {
			for(int j = 0; j < length2; j++) {
				arr[i, j] = mainData[offset++];
			}
		}

		return arr;
	}
}
