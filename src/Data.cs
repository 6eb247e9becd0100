using System;

namespace DPFP {
    /// <summary>
    /// Holds a block of data as a byte array.
    /// </summary>
    public class Data {
        /// <summary>
        /// Initializes a new instance of the <see cref="Data"/> class.
        /// </summary>
        /// <param name="Bytes">The data's bytes.</param>
        public Data(byte[] Bytes) {
            this.Bytes = Bytes;
        }

        /// <summary>
        /// Gets the data's bytes.
        /// </summary>
        public byte[] Bytes { get; }

        /// <summary>
        /// Gets the number of bytes held, 0 when there are none.
        /// </summary>
        public int Size {
            get { return Bytes == null ? 0 : Bytes.Length; }
        }
    }

    /// <summary>
    /// A native buffer with its length and data type.
    /// </summary>
    internal class DataBlob {
        public IntPtr buffer = IntPtr.Zero;
        public IntPtr length = IntPtr.Zero;
        public uint type;
    }
}

namespace DPFP.ID {
    /// <summary>
    /// Information about an identified user, handed to <see cref="EventHandler.OnIdentify"/>.
    /// </summary>
    public class Candidate {
    }
}
