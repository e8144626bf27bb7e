/*
 * Checks that SaveSystemHelpers.BytesToListOfIntArray reads an array of int lists back from bytes
 * built by hand with BitConverter, so in this machine's byte order.
 */
using System;
using System.Collections.Generic;
using SaveSystem;
using Xunit;

namespace Game.Tests.SaveSystem
{
    public class SaveSystemHelpersTests
    {
        [Fact]
        public void NestedIntListsComeBackFromTheirSavedBytes()
        {
            var bytes = new List<byte>();
            // The layout is a ushort count of lists (2), then for each list a ushort length and
            // that many 4-byte ints, giving [7, -3] and [1000].
            bytes.AddRange(BitConverter.GetBytes((ushort)2));
            bytes.AddRange(BitConverter.GetBytes((ushort)2));
            bytes.AddRange(BitConverter.GetBytes(7));
            bytes.AddRange(BitConverter.GetBytes(-3));
            bytes.AddRange(BitConverter.GetBytes((ushort)1));
            bytes.AddRange(BitConverter.GetBytes(1000));

            List<int>[] lists = SaveSystemHelpers.BytesToListOfIntArray(bytes.ToArray());

            Assert.Equal(new[] { 7, -3 }, lists[0]);
            Assert.Equal(new[] { 1000 }, lists[1]);
        }
    }
}
