using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Reflection;
using System.ComponentModel;
using System.Runtime.InteropServices;
using DPFP.Error;

namespace DPFP.ID {
    internal class Internals {
        /// <summary>
        /// Copies Data's bytes into a newly allocated HGlobal buffer owned by CBlob. The caller
        /// must release it with DeleteCBlob. The blob is both updated by reference and returned.
        /// </summary>
        public static DataBlob DataToDataBlob(Data Data, ref DataBlob CBlob, uint DataType) {
            // Null data, zero size or missing bytes all return the blob untouched. The caller gets
            // back whatever buffer, length and type it passed in, with no error.
            if (Data == null)
                return CBlob;
            if (Data.Size == 0)
                return CBlob;
            if (Data.Bytes == null)
                return CBlob;
            // A blob that already owns a buffer is returned unchanged instead of being
            // reallocated, so its earlier contents stay and no second allocation leaks. Callers
            // must free it with DeleteCBlob before reusing it for new data.
            if (CBlob.buffer != IntPtr.Zero)
                return CBlob;
            CBlob.buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(Data.Size);
            System.Runtime.InteropServices.Marshal.Copy(Data.Bytes, 0, CBlob.buffer, Data.Size);
            CBlob.length = (IntPtr)Data.Size;
            CBlob.type = DataType;
            return CBlob;
        }
        /// <summary>
        /// Frees the buffer and resets the blob's buffer field to zero, so a second call does
        /// nothing and the blob can be filled again.
        /// </summary>
        public static void DeleteCBlob(DataBlob CBlob) {
            if (CBlob == null)
                return;
            if (CBlob.buffer == IntPtr.Zero)
                return;
            System.Runtime.InteropServices.Marshal.FreeHGlobal(CBlob.buffer);
            CBlob.buffer = IntPtr.Zero;
        }
    }
}

namespace DPFP {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class DPFPIdResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal DPFPIdResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // The manager is created lazily on first use. Two threads may race and each build
                // one; whichever is assigned last is kept, which does no harm.
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DPFP.DPFPIdResources", typeof(DPFPIdResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                // A null culture makes GetString use the current UI culture of the thread.
                return resourceCulture;
            }
            set {
                // Setting this changes the language of every message below, across the whole
                // process.
                resourceCulture = value;
            }
        }

        internal static string DPFPErrorMessage_FailedCreation {
            get {
                return ResourceManager.GetString("DPFPErrorMessage_FailedCreation", resourceCulture);
            }
        }
        
        internal static string DPFPErrorMessage_FeatureSetNotFound {
            get {
                return ResourceManager.GetString("DPFPErrorMessage_FeatureSetNotFound", resourceCulture);
            }
        }
        
        internal static string DPFPErrorMessage_FingerExists {
            get {
                return ResourceManager.GetString("DPFPErrorMessage_FingerExists", resourceCulture);
            }
        }
        
        internal static string DPFPErrorMessage_FingerNotFound {
            get {
                return ResourceManager.GetString("DPFPErrorMessage_FingerNotFound", resourceCulture);
            }
        }
        
        internal static string DPFPErrorMessage_IdentificationFailed {
            get {
                return ResourceManager.GetString("DPFPErrorMessage_IdentificationFailed", resourceCulture);
            }
        }
        
        internal static string DPFPErrorMessage_IdentificationInitFailed {
            get {
                return ResourceManager.GetString("DPFPErrorMessage_IdentificationInitFailed", resourceCulture);
            }
        }
        
        internal static string DPFPErrorMessage_IdentificationTerminationFailed {
            get {
                return ResourceManager.GetString("DPFPErrorMessage_IdentificationTerminationFailed", resourceCulture);
            }
        }
        
        internal static string DPFPErrorMessage_InvalidFeatureSet {
            get {
                return ResourceManager.GetString("DPFPErrorMessage_InvalidFeatureSet", resourceCulture);
            }
        }
        
        internal static string DPFPErrorMessage_InvalidID {
            get {
                return ResourceManager.GetString("DPFPErrorMessage_InvalidID", resourceCulture);
            }
        }
        
        internal static string DPFPErrorMessage_InvalidIdentificationContext {
            get {
                return ResourceManager.GetString("DPFPErrorMessage_InvalidIdentificationContext", resourceCulture);
            }
        }
        
        internal static string DPFPErrorMessage_InvalidIdentificationTemplateCapacity {
            get {
                return ResourceManager.GetString("DPFPErrorMessage_InvalidIdentificationTemplateCapacity", resourceCulture);
            }
        }
        
        internal static string DPFPErrorMessage_InvalidStream {
            get {
                return ResourceManager.GetString("DPFPErrorMessage_InvalidStream", resourceCulture);
            }
        }
        
        internal static string DPFPErrorMessage_InvalidTemplate {
            get {
                return ResourceManager.GetString("DPFPErrorMessage_InvalidTemplate", resourceCulture);
            }
        }
        
        internal static string DPFPErrorMessage_InvalidUserCollection {
            get {
                return ResourceManager.GetString("DPFPErrorMessage_InvalidUserCollection", resourceCulture);
            }
        }
        
        internal static string DPFPErrorMessage_TemplateAdditionFailed {
            get {
                return ResourceManager.GetString("DPFPErrorMessage_TemplateAdditionFailed", resourceCulture);
            }
        }
        
        internal static string DPFPErrorMessage_TemplateRemovalFailed {
            get {
                return ResourceManager.GetString("DPFPErrorMessage_TemplateRemovalFailed", resourceCulture);
            }
        }
        
        internal static string DPFPErrorMessage_UserAdditionFailed {
            get {
                return ResourceManager.GetString("DPFPErrorMessage_UserAdditionFailed", resourceCulture);
            }
        }
        
        internal static string DPFPErrorMessage_UserExists {
            get {
                return ResourceManager.GetString("DPFPErrorMessage_UserExists", resourceCulture);
            }
        }
        
        internal static string DPFPErrorMessage_UserNotFound {
            get {
                return ResourceManager.GetString("DPFPErrorMessage_UserNotFound", resourceCulture);
            }
        }
        
        internal static string DPFPErrorMessage_UserRemovalFailed {
            get {
                return ResourceManager.GetString("DPFPErrorMessage_UserRemovalFailed", resourceCulture);
            }
        }
    }
}

namespace DPFP.ID {
    /// <summary>
    /// Represents user's identificator.
    /// </summary>
    public class UserID {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserID"/> class from ID.
        /// </summary>
        /// <param name="ID">Byte array containing ID value. The ID length must be exactly 32 bytes.</param>
        /// <exception cref="InvalidIDException">Thrown when ID is not valid.</exception>
        public UserID(byte[] ID) {
            if (ID == null)
                ExceptionFactory.Throw(ErrorCodes.DPFP_E_FAILURE, DPFPIdResources.DPFPErrorMessage_InvalidID);
            // An ID built from a byte array must be exactly 32 bytes. Unlike the string
            // constructor, it is never padded or truncated.
            if (ID.Length != _IDLengthInBytes)
                ExceptionFactory.Throw(ErrorCodes.DPFP_E_FAILURE, DPFPIdResources.DPFPErrorMessage_InvalidID);
            try {
                // If allocation or copy fails, the error is rethrown with the memory error code,
                // while the argument checks above use the failure code.
                _IDPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(_IDLengthInBytes);
                System.Runtime.InteropServices.Marshal.Copy(ID, 0, _IDPtr, _IDLengthInBytes);
            } catch (Exception Exception) {
                ExceptionFactory.Throw(Exception, ErrorCodes.DPFP_E_MEMORY, DPFPIdResources.DPFPErrorMessage_InvalidID);
            }
        }

        /// <summary>
        /// This is the fixed ID size shared by every constructor, the Bytes property and ToString.
        /// It equals 16 UTF-16 chars.
        /// </summary>
        internal static int _IDLengthInBytes = 32;
        internal IntPtr _IDPtr = IntPtr.Zero;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserID"/> class from ID.
        /// </summary>
        /// <param name="ID">String containing ID value.</param>
        /// <exception cref="InvalidIDException">Thrown when ID is not valid.</exception>
        public UserID(string ID) {
            if (ID == null)
                ExceptionFactory.Throw(ErrorCodes.DPFP_E_FAILURE, DPFPIdResources.DPFPErrorMessage_InvalidID);
            // UnicodeEncoding with default arguments is little-endian UTF-16 without a byte order
            // mark, so "ab" encodes to exactly 4 bytes.
            byte[] bID = new UnicodeEncoding().GetBytes(ID);
            try {
                _IDPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(_IDLengthInBytes);
                byte[] b = new byte[_IDLengthInBytes];
                // The block is zeroed first because AllocHGlobal memory is not cleared. Without
                // this, a short string such as "ab" (4 bytes) would leave 28 bytes of stale memory
                // in the ID, which ToString and Bytes would then expose.
                System.Runtime.InteropServices.Marshal.Copy(b, 0, _IDPtr, _IDLengthInBytes);
                // Copies at most 32 bytes over the zeroed block. UTF-16 uses 2 bytes per char, so
                // a string longer than 16 chars is silently truncated, and an odd cut can split a
                // surrogate pair.
                System.Runtime.InteropServices.Marshal.Copy(bID, 0, _IDPtr, Math.Min(bID.Length, _IDLengthInBytes));
            } catch (Exception Exception) {
                ExceptionFactory.Throw(Exception, ErrorCodes.DPFP_E_MEMORY, DPFPIdResources.DPFPErrorMessage_InvalidID);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserID"/> class from stream.
        /// </summary>
        /// <param name="Stream">Stream containing ID value. The next 32 bytes, from its current position, are read as the ID.</param>
        /// <exception cref="InvalidIDException">Thrown when ID is not valid.</exception>
        public UserID(Stream Stream) {
            // Stream.Null is rejected as well as null, because it always reports itself empty.
            if (Stream == null || Stream == Stream.Null)
                ExceptionFactory.Throw(ErrorCodes.DPFP_E_FAILURE, DPFPIdResources.DPFPErrorMessage_InvalidStream);
            // The reader is not disposed, so the caller's stream stays open. The stream's position
            // advances by the bytes read.
            BinaryReader Reader = new BinaryReader(Stream);
            byte[] b = new byte[_IDLengthInBytes];
            try {
                // ReadBytes keeps reading until it has 32 bytes or the stream ends, so it returns
                // fewer only when fewer are left after the current position.
                b = Reader.ReadBytes(_IDLengthInBytes);
            } catch (Exception Exception) {
                ExceptionFactory.Throw(Exception, ErrorCodes.DPFP_E_FAILURE, DPFPIdResources.DPFPErrorMessage_InvalidStream);
            }
            if (b.Length < _IDLengthInBytes)
                ExceptionFactory.Throw(ErrorCodes.DPFP_E_FAILURE, DPFPIdResources.DPFPErrorMessage_InvalidStream);
            try {
                _IDPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(_IDLengthInBytes);
                System.Runtime.InteropServices.Marshal.Copy(b, 0, _IDPtr, _IDLengthInBytes);
            } catch (Exception Exception) {
                ExceptionFactory.Throw(Exception, ErrorCodes.DPFP_E_MEMORY, DPFPIdResources.DPFPErrorMessage_InvalidID);
            }
        }

        /// <summary>
        /// Makes a copy of the specified UserID object.
        /// </summary>
        /// <param name="OtherUserID">Other object of the same type that will be copied.</param>
        /// <remarks>
        /// The copy contains a copy of data, in other words, both objects has its own copy of the same data.
        /// </remarks>
        public UserID(UserID OtherUserID) : this(OtherUserID.Bytes) {
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the <see cref="UserID"/> is occupied by garbage collector.
        /// </summary>
        ~UserID() {
            // The finalizer is the only place _IDPtr is freed. The class has no Dispose, so the
            // native block lives until the object is collected.
            if (_IDPtr != IntPtr.Zero)
                System.Runtime.InteropServices.Marshal.FreeHGlobal(_IDPtr);
        }

        /// <summary>
        /// Returns a <see cref="string"/> representing the current UserID object.
        /// </summary>
        /// <returns>A new <see cref="string"/> instance containing user id string, or null if no ID is held.</returns>
        public override string ToString() {
            if (_IDPtr == IntPtr.Zero)
                return null;
            // The block is read back as 16 UTF-16 chars (32 / 2), matching the encoding of the
            // string constructor. An ID built from raw bytes or a stream is read the same way, so
            // arbitrary bytes come out as arbitrary chars.
            string Result = System.Runtime.InteropServices.Marshal.PtrToStringUni(_IDPtr, _IDLengthInBytes / 2);
            // The first NUL marks the end of a string-built ID, because the padding is zero.
            // Without a NUL, all 16 chars are returned.
            int End = Result.IndexOf('\0');
            return End < 0 ? Result : Result.Substring(0, End);
        }

        /// <summary>
        /// Returns a byte array containing user id.
        /// </summary>
        /// <returns>An <see cref="Array"/> of type Byte containing user id.</returns>
        public byte[] Bytes {
            get {
                byte[] ID = new byte[_IDLengthInBytes];
                // The property returns a fresh copy each time, so changing the returned array
                // never changes the ID.
                System.Runtime.InteropServices.Marshal.Copy(_IDPtr, ID, 0, _IDLengthInBytes);
                return ID;
            }
        }
    }

    /// <summary>
    /// Defines methods that applications must implement to receive identification events.
    /// </summary>
    public interface EventHandler {
        /// <summary>
        /// Called when an identification status has been changed.
        /// </summary>
        /// <param name="Identification">Identification object.</param>
        /// <param name="CandidatesFound">Number of candidates that have identified user sample.</param>
        /// <param name="AbortIdentification">True if identification operation should be aborted, false otherwise.</param>
        void OnStatus(object Identification, uint CandidatesFound, ref bool AbortIdentification);
        /// <summary>
        /// Called when the user has been identified.
        /// </summary>
        /// <param name="Identification">Identification object.</param>
        /// <param name="Candidate">Information about identified user.</param>
        /// <param name="AbortIdentification">True if identification operation should be aborted, false otherwise.</param>
        void OnIdentify(object Identification, Candidate Candidate, ref bool AbortIdentification);
    }

    /// <summary>
    /// Defines the possible enrolled positions.
    /// </summary>
    public enum FingerPosition {
        /// <summary>
        /// Right Thumb
        /// </summary>
        RightThumb = 1,
        /// <summary>
        /// Right Index
        /// </summary>
        RightIndex = 2,
        /// <summary>
        /// Right Middle
        /// </summary>
        RightMiddle = 3,
        /// <summary>
        /// Right Ring
        /// </summary>
        RightRing = 4,
        /// <summary>
        /// Right Little
        /// </summary>
        RightLittle = 5,
        /// <summary>
        /// Left Thumb
        /// </summary>
        LeftThumb = 6,
        /// <summary>
        /// Left Index
        /// </summary>
        LeftIndex = 7,
        /// <summary>
        /// Left Middle
        /// </summary>
        LeftMiddle = 8,
        /// <summary>
        /// Left Ring
        /// </summary>
        LeftRing = 9,
        /// <summary>
        /// Left Little
        /// </summary>
        LeftLittle = 10
    }
}
