/*
 * xUnit tests for UserID and the native blob helpers. A string ID becomes 32 bytes of UTF-16, and
 * ToString gives at most 16 characters. A byte array must be exactly 32 bytes and is copied. A
 * stream gives the 32 bytes at its position. Each rejection tested is an InvalidIDException with
 * DPFP_E_FAILURE. InternalsTests covers copying Data into a DataBlob and freeing it.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using DPFP.Error;
using DPFP.ID;
using Xunit;

namespace DPFP.Tests {
    public class UserIDTests {
        /// <summary>
        /// Fills bytes 1, 2, … Length, so a slice such as Sequence(40)[8..] is bytes 9 to 40 and
        /// any wrong offset shows up.
        /// </summary>
        static byte[] Sequence(int Length) {
            byte[] Result = new byte[Length];
            for (int i = 0; i < Length; i++)
                Result[i] = (byte)(i + 1);
            return Result;
        }

        /// <summary>
        /// Assert.Throws matches the exact type, so a subclass would fail; the error is returned
        /// for checks on its inner exception.
        /// </summary>
        static InvalidIDException AssertError(string Message, Action Action) {
            InvalidIDException Error = Assert.Throws<InvalidIDException>(Action);
            Assert.Equal(Message, Error.Message);
            Assert.Equal(ErrorCodes.DPFP_E_FAILURE, Error.ErrorCode);
            return Error;
        }

        [Fact]
        public void StringIsStoredAsUtf16InThirtyTwoBytes() {
            UserID Id = new UserID("ab");
            Assert.Equal("ab", Id.ToString());
            Assert.Equal("ab", $"{Id}");
            // "ab" as UTF-16 little-endian puts 'a' at 0 and 'b' at 2, with the remaining bytes
            // zero.
            byte[] Expected = new byte[32];
            Expected[0] = (byte)'a';
            Expected[2] = (byte)'b';
            Assert.Equal(Expected, Id.Bytes);
            // A 19-character input keeps only its first 16 characters, which fill the 32 bytes.
            Assert.Equal("0123456789abcdef", new UserID("0123456789abcdefXYZ").ToString());
            AssertError("Invalid user ID.", () => new UserID((string)null));
        }

        [Fact]
        public void BytesMustBeThirtyTwoAndCopyHoldsTheSame() {
            byte[] Raw = Sequence(32);
            UserID Id = new UserID(Raw);
            // Changing the caller's array afterwards must not change the ID.
            Raw[0] = 99;
            Assert.Equal(Sequence(32), Id.Bytes);
            Assert.Equal(Sequence(32), new UserID(Id).Bytes);
            AssertError("Invalid user ID.", () => new UserID((byte[])null));
            AssertError("Invalid user ID.", () => new UserID(new byte[31]));
            AssertError("Invalid user ID.", () => new UserID(new byte[33]));
        }

        [Fact]
        public void StreamGivesThirtyTwoBytesFromItsPosition() {
            MemoryStream Input = new MemoryStream(Sequence(40));
            Input.Position = 8;
            // Position 8 of 40 leaves exactly 32 bytes, and reading them moves the position to the
            // end.
            Assert.Equal(Sequence(40)[8..], new UserID(Input).Bytes);
            Assert.Equal(40, Input.Position);
            AssertError("Invalid stream.", () => new UserID((Stream)null));
            AssertError("Invalid stream.", () => new UserID(Stream.Null));
            // Fewer than 32 bytes remaining fails: 31 here, and 30 from position 10 below.
            AssertError("Invalid stream.", () => new UserID(new MemoryStream(new byte[31])));
            Input.Position = 10;
            AssertError("Invalid stream.", () => new UserID(Input));
            // PieceStream returns at most 5 bytes per Read, so the constructor has to keep
            // reading; 32 bytes take seven reads.
            Assert.Equal(Sequence(32), new UserID(new PieceStream(Sequence(32))).Bytes);
        }

        [Fact]
        public void StreamReadFailureIsWrapped() {
            // The IOException from Read becomes the inner exception of the "Invalid stream."
            // error.
            InvalidIDException Error = AssertError("Invalid stream.", () => new UserID(new BrokenStream()));
            Assert.IsType<IOException>(Error.InnerException);
        }

        [Fact]
        public void MessagesComeFromTheEmbeddedResources() {
            Assert.Equal("Invalid user ID.", DPFPIdResources.DPFPErrorMessage_InvalidID);
            Assert.Equal("User not found.", DPFPIdResources.DPFPErrorMessage_UserNotFound);
        }

        class PieceStream : MemoryStream {
            public PieceStream(byte[] Bytes) : base(Bytes) {
            }

            public override int Read(byte[] Buffer, int Offset, int Count) {
                return base.Read(Buffer, Offset, Math.Min(Count, 5));
            }
        }

        /// <summary>
        /// Holds 40 bytes so that only the throwing Read can cause the failure.
        /// </summary>
        class BrokenStream : MemoryStream {
            public BrokenStream() : base(new byte[40]) {
            }

            public override int Read(byte[] Buffer, int Offset, int Count) {
                throw new IOException("broken");
            }
        }
    }

    public class InternalsTests {
        /// <summary>
        /// Copies Blob.length bytes out of the native buffer.
        /// </summary>
        static byte[] Read(DataBlob Blob) {
            byte[] Result = new byte[(int)Blob.length];
            Marshal.Copy(Blob.buffer, Result, 0, Result.Length);
            return Result;
        }

        [Fact]
        public void DataIsCopiedIntoTheBlob() {
            DataBlob Blob = new DataBlob();
            // The same blob is returned with the bytes copied in and the type set.
            Assert.Same(Blob, ID.Internals.DataToDataBlob(new Data(new byte[] { 1, 2, 3 }), ref Blob, 7));
            Assert.Equal(new byte[] { 1, 2, 3 }, Read(Blob));
            Assert.Equal(7u, Blob.type);
            IntPtr Buffer = Blob.buffer;
            // A blob that already has a buffer keeps its buffer, contents and type.
            ID.Internals.DataToDataBlob(new Data(new byte[] { 9 }), ref Blob, 8);
            Assert.Equal(Buffer, Blob.buffer);
            Assert.Equal(new byte[] { 1, 2, 3 }, Read(Blob));
            Assert.Equal(7u, Blob.type);
            // Freeing zeroes the buffer; a second free must not throw, and the blob can then be
            // filled again.
            ID.Internals.DeleteCBlob(Blob);
            Assert.Equal(IntPtr.Zero, Blob.buffer);
            ID.Internals.DeleteCBlob(Blob);
            ID.Internals.DataToDataBlob(new Data(new byte[] { 9 }), ref Blob, 8);
            Assert.Equal(new byte[] { 9 }, Read(Blob));
            Assert.Equal(8u, Blob.type);
            ID.Internals.DeleteCBlob(Blob);
        }

        [Fact]
        public void NullOrEmptyDataLeavesTheBlobUntouched() {
            DataBlob Blob = new DataBlob();
            // Null or empty Data leaves the buffer unallocated and the type at 0.
            ID.Internals.DataToDataBlob(null, ref Blob, 7);
            ID.Internals.DataToDataBlob(new Data(new byte[0]), ref Blob, 7);
            Assert.Equal(IntPtr.Zero, Blob.buffer);
            Assert.Equal(0u, Blob.type);
        }
    }
}
