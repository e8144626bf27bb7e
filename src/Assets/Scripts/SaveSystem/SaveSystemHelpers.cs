/*
 * Provides the shared encoding and decoding routines for the saveable variables. On the write
 * side, VariableToBytes frames a payload with a save key, a type key and a payload length. On the
 * read side, small Read helpers pull fixed-size values from a MemoryStream, and the array and
 * nested-list decoders loop over them until the stream ends or the stored counts are used up. All
 * multi-byte values go through BitConverter in both directions, so they use the machine's byte
 * order. It also computes MD5 hashes and converts between bool and the one-byte BoolID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;


namespace SaveSystem
{
    public static class SaveSystemHelpers
    {
        /// <summary>
        /// 16 is the length in bytes of the MD5 digest that CreateMD5Hash returns.
        /// </summary>
        public static readonly byte HASHSIZE = 16;


        /// <summary>
        /// Backed by byte, so each flag takes exactly one byte when cast for saving; False is 0 and
        /// True is 1.
        /// </summary>
        public enum BoolID : byte
        {
            False,
            True
        }

        #region TypeToBytes
        /// <param name="saveableVar">The variable we want to save</param>
        /// <param name="valueBytes">The value representation in bytes</param>
        /// <returns>The bytes representation of the SaveableVar key, SaveVarType key, length of
        /// of the valueBytes and the value themselfs</returns>
        public static List<byte> VariableToBytes(ISaveableVar saveableVar, List<byte> valueBytes)
        {
            // Record layout is a two-byte save key, a one-byte type key, a two-byte payload
            // length, then the payload. Example: a 6-byte payload yields an 11-byte record.
            var bytes = new List<byte>();

            // The key is narrowed to ushort and the type key to byte, so their enum values must
            // fit those sizes for ReadSaveVarKey and ReadSaveVarTypeKey to get them back.
            bytes.AddRange(BitConverter.GetBytes((ushort)saveableVar.SaveVarKey));
            bytes.Add((byte)saveableVar.SaveVarTypeKey);
            // The length is a ushort, so only its low 16 bits are kept; a 65536-byte payload would
            // record 0.
            bytes.AddRange(BitConverter.GetBytes((ushort)valueBytes.Count));
            bytes.AddRange(valueBytes);

            return bytes;
        }
        #endregion


        #region BytesToType
        #region PrimativeStream
        /// <summary>
        /// Each Read helper fills a fresh buffer of the type's size from the stream's current
        /// Position. If fewer bytes remain, MemoryStream.Read copies only those and the rest of the
        /// buffer stays zero, so a cut-off value decodes with its missing bytes as zero and the
        /// stream is left at its end.
        /// </summary>
        static bool ReadBool(ref MemoryStream dataStream)
        {
            // sizeof(bool) is 1, so this reads one byte, and BitConverter.ToBoolean treats any
            // nonzero byte as true.
            var dataBuffer = new byte[sizeof(bool)];
            dataStream.Read(dataBuffer, 0, dataBuffer.Length);
            return BitConverter.ToBoolean(dataBuffer, 0);
        }

        static int ReadInt(ref MemoryStream dataStream)
        {
            var dataBuffer = new byte[sizeof(int)];
            dataStream.Read(dataBuffer, 0, dataBuffer.Length);
            return BitConverter.ToInt32(dataBuffer, 0);
        }

        static ushort ReadUShort(ref MemoryStream dataStream)
        {
            var dataBuffer = new byte[sizeof(ushort)];
            dataStream.Read(dataBuffer, 0, dataBuffer.Length);
            return BitConverter.ToUInt16(dataBuffer, 0);
        }


        static short ReadShort(ref MemoryStream dataStream)
        {
            var dataBuffer = new byte[sizeof(short)];
            dataStream.Read(dataBuffer, 0, dataBuffer.Length);
            return BitConverter.ToInt16(dataBuffer, 0);
        }

        /// <summary>
        /// A char is two bytes, one UTF-16 code unit.
        /// </summary>
        static char ReadChar(ref MemoryStream dataStream)
        {
            var dataBuffer = new byte[sizeof(char)];
            dataStream.Read(dataBuffer, 0, dataBuffer.Length);
            return BitConverter.ToChar(dataBuffer, 0);
        }

        static float ReadFloat(ref MemoryStream dataStream)
        {
            var dataBuffer = new byte[sizeof(float)];
            dataStream.Read(dataBuffer, 0, dataBuffer.Length);
            return BitConverter.ToSingle(dataBuffer, 0);
        }
        #endregion


        #region Arrays
        /// <summary>
        /// The flat decoders store no count and read values back to back until Position reaches
        /// Length, so the element count is the payload length divided by the element size. Example:
        /// 8 bytes give two ints, while 10 bytes give two ints plus a third made from the last two
        /// bytes and two zero bytes. An empty array gives an empty result.
        /// </summary>
        public static int[] BytesToIntArray(byte[] data)
        {
            var dataStream = new MemoryStream(data);
            var valueList = new List<int>();

            while (dataStream.Position < dataStream.Length)
            {
                valueList.Add(ReadInt(ref dataStream));
            }

            return valueList.ToArray();
        }


        public static ushort[] BytesToUShortArray(byte[] data)
        {
            var dataStream = new MemoryStream(data);
            var valueList = new List<ushort>();

            while (dataStream.Position < dataStream.Length)
            {
                valueList.Add(ReadUShort(ref dataStream));
            }

            return valueList.ToArray();
        }


        public static short[] BytesToShortArray(byte[] data)
        {
            var dataStream = new MemoryStream(data);
            var valueList = new List<short>();

            while (dataStream.Position < dataStream.Length)
            {
                valueList.Add(ReadShort(ref dataStream));
            }

            return valueList.ToArray();
        }

        /// <summary>
        /// Decodes two bytes per character; an odd trailing byte becomes a char whose missing byte
        /// is zero.
        /// </summary>
        public static string BytesToString(byte[] data)
        {
            var dataStream = new MemoryStream(data);
            var valueList = new List<char>();

            while (dataStream.Position < dataStream.Length)
            {
                valueList.Add(ReadChar(ref dataStream));
            }

            return new string(valueList.ToArray());
        }


        public static float[] BytesToFloatArray(byte[] data)
        {
            var dataStream = new MemoryStream(data);
            var valueList = new List<float>();

            while (dataStream.Position < dataStream.Length)
            {
                valueList.Add(ReadFloat(ref dataStream));
            }

            return valueList.ToArray();
        }
        #endregion


        #region NestedList (2 dimensional array)
        /// <summary>
        /// The nested decoders read a ushort outer count, then for each slot a ushort inner count
        /// and that many elements, mirroring the nested GetBytes layouts. If data runs out,
        /// ReadValuesLength returns 0, so the remaining slots come back as empty lists rather than
        /// null.
        /// </summary>
        public static List<byte>[] BytesToListOfBytesArray(byte[] data)
        {
            var dataStream = new MemoryStream(data);

            var outerArrayLength = ReadValuesLength(ref dataStream);
            var outerArray = new List<byte>[outerArrayLength];

            for (int i = 0; i < outerArrayLength; i++)
            {
                outerArray[i] = new List<byte>();

                var innerArrayLength = ReadValuesLength(ref dataStream);
                // Bytes need no conversion, so each inner list is read in one ReadValues call
                // instead of element by element.
                outerArray[i].AddRange(ReadValues(ref dataStream, innerArrayLength));
            }

            return outerArray;
        }


        public static List<char>[] BytesToListOfCharsArray(byte[] data)
        {
            var dataStream = new MemoryStream(data);

            var outerArrayLength = ReadValuesLength(ref dataStream);
            var outerArray = new List<char>[outerArrayLength];

            for (int i = 0; i < outerArrayLength; i++)
            {
                outerArray[i] = new List<char>();

                var innerArrayLength = ReadValuesLength(ref dataStream);

                for (int j = 0; j < innerArrayLength; j++)
                {
                    outerArray[i].Add(ReadChar(ref dataStream));
                }
            }

            return outerArray;
        }


        public static List<float>[] BytesToListOfFloatsArray(byte[] data)
        {
            var dataStream = new MemoryStream(data);

            var outerArrayLength = ReadValuesLength(ref dataStream);
            var outerArray = new List<float>[outerArrayLength];

            for (int i = 0; i < outerArrayLength; i++)
            {
                outerArray[i] = new List<float>();

                var innerArrayLength = ReadValuesLength(ref dataStream);

                for (int j = 0; j < innerArrayLength; j++)
                {
                    outerArray[i].Add(ReadFloat(ref dataStream));
                }
            }

            return outerArray;
        }


        public static List<ushort>[] BytesToListOfUshortsArray(byte[] data)
        {
            var dataStream = new MemoryStream(data);

            var outerArrayLength = ReadValuesLength(ref dataStream);
            var outerArray = new List<ushort>[outerArrayLength];

            for (int i = 0; i < outerArrayLength; i++)
            {
                outerArray[i] = new List<ushort>();

                var innerArrayLength = ReadValuesLength(ref dataStream);

                for (int j = 0; j < innerArrayLength; j++)
                {
                    outerArray[i].Add(ReadUShort(ref dataStream));
                }
            }

            return outerArray;
        }


        public static List<short>[] BytesToListOfShortsArray(byte[] data)
        {
            var dataStream = new MemoryStream(data);

            var outerArrayLength = ReadValuesLength(ref dataStream);
            var outerArray = new List<short>[outerArrayLength];

            for (int i = 0; i < outerArrayLength; i++)
            {
                outerArray[i] = new List<short>();

                var innerArrayLength = ReadValuesLength(ref dataStream);

                for (int j = 0; j < innerArrayLength; j++)
                {
                    outerArray[i].Add(ReadShort(ref dataStream));
                }
            }

            return outerArray;
        }


        public static List<int>[] BytesToListOfIntArray(byte[] data)
        {
            var dataStream = new MemoryStream(data);

            var outerArrayLength = ReadValuesLength(ref dataStream);
            var outerArray = new List<int>[outerArrayLength];

            for (int i = 0; i < outerArrayLength; i++)
            {
                outerArray[i] = new List<int>();

                var innerArrayLength = ReadValuesLength(ref dataStream);

                for (int j = 0; j < innerArrayLength; j++)
                {
                    outerArray[i].Add(ReadInt(ref dataStream));
                }
            }

            return outerArray;
        }


        public static List<BoolID>[] BytesToListOfBoolArray(byte[] data)
        {
            var dataStream = new MemoryStream(data);

            var outerArrayLength = ReadValuesLength(ref dataStream);
            var outerArray = new List<BoolID>[outerArrayLength];

            for (int i = 0; i < outerArrayLength; i++)
            {
                outerArray[i] = new List<BoolID>();

                var innerArrayLength = ReadValuesLength(ref dataStream);

                for (int j = 0; j < innerArrayLength; j++)
                {
                    // Each flag is read as a bool and mapped back through ToBoolID, so any nonzero
                    // stored byte becomes True and the result holds only False or True.
                    outerArray[i].Add(ToBoolID(ReadBool(ref dataStream)));
                }
            }

            return outerArray;
        }
        #endregion


        #region SaveVarKeyFormat
        /// <summary>
        /// Reads the two-byte key field that VariableToBytes writes first and advances the stream
        /// by two bytes.
        /// </summary>
        public static SaveVarKey ReadSaveVarKey(ref MemoryStream dataStream)
        {
            var dataBuffer = new byte[sizeof(ushort)];
            dataStream.Read(dataBuffer, 0, dataBuffer.Length);
            return (SaveVarKey)BitConverter.ToUInt16(dataBuffer, 0);
        }

        /// <summary>
        /// Reads the single type byte that follows the key in the record header.
        /// </summary>
        public static SaveVarTypeKey ReadSaveVarTypeKey(ref MemoryStream dataStream)
        {
            var dataBuffer = new byte[sizeof(byte)];
            dataStream.Read(dataBuffer, 0, dataBuffer.Length);
            return (SaveVarTypeKey)dataBuffer[0];
        }
        #endregion
        #endregion


        #region NestedBytes
        /// <summary>
        /// Performs the same read as ReadUShort but is public, for the count fields; it returns 0
        /// at the end of the stream.
        /// </summary>
        public static ushort ReadValuesLength(ref MemoryStream dataStream)
        {
            var dataBuffer = new byte[sizeof(ushort)];
            dataStream.Read(dataBuffer, 0, dataBuffer.Length);
            return BitConverter.ToUInt16(dataBuffer, 0);
        }

        /// <summary>
        /// Returns a buffer of exactly length bytes; if the stream holds fewer, the tail of the
        /// buffer stays zero.
        /// </summary>
        public static byte[] ReadValues(ref MemoryStream dataStream, ushort length)
        {
            var dataBuffer = new byte[length];
            dataStream.Read(dataBuffer, 0, length);
            return dataBuffer;
        }
        #endregion


        /// <param name="source">Byte array to hash</param>
        /// <returns>MD5 hash</returns>
        public static byte[] CreateMD5Hash(byte[] source)
        {
            // The using block disposes the MD5 instance once the digest is computed; the digest is
            // always 16 bytes, matching HASHSIZE.
            using (MD5 md5 = MD5.Create())
            {
                return md5.ComputeHash(source);
            }
        }

        /// <param name="v">Bool value</param>
        /// <returns>BoolID enum</returns>
        public static BoolID ToBoolID(this bool v)
        {
            // As an extension method, it can be called as flag.ToBoolID().
            return v ? BoolID.True : BoolID.False;
        }

        /// <param name="v">BoolID enum</param>
        /// <returns>Bool value</returns>
        public static bool ToBool(this BoolID v)
        {
            // Only BoolID.True gives true; False and any other stored value, such as a byte of 2
            // cast to BoolID, give false.
            return v == BoolID.True ? true : false;
        }
    }
}
