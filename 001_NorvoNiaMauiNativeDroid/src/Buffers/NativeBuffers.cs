/*
 * Exposes to managed code the static methods of a Java helper class that load asset or file
 * contents as memory-mapped buffers and turn photo bytes or bitmaps into byte buffers or cropped
 * bitmaps. Each wrapper converts its arguments to JNI values in a stack-allocated array. It then
 * calls the Java static method through the shared peer-member table, keyed by method name and JNI
 * signature, and wraps the returned local reference as a managed peer. Temporary Java strings and
 * arrays are released in finally blocks, and managed arguments are kept alive until the call
 * returns.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Java.Lang;
using Android.Runtime;
using Java.Interop;

namespace NorvoNia.Maui.Native.Droid.Buffers;

[Register("com/norvonia/nativetools/buffers/NativeBuffers", DoNotGenerateAcw = true)]
public sealed class NativeBuffers : Java.Lang.Object
{
    /// <summary>
    /// One peer-member table is shared by every wrapper in the class and resolves the Java class by
    /// this name, so the string must match both the Java class and the Register attribute above.
    /// </summary>
    private static readonly JniPeerMembers _members =
        new XAPeerMembers("com/norvonia/nativetools/buffers/NativeBuffers", typeof(NativeBuffers));

    /// <summary>
    /// Raw JNI handle of the resolved Java class, for other code in the assembly that needs the
    /// class reference itself.
    /// </summary>
    internal static IntPtr class_ref => _members.JniPeerType.PeerReference.Handle;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override JniPeerMembers JniPeerMembers => _members;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    protected override IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    protected override Type ThresholdType => _members.ManagedPeerType;

    /// <summary>
    /// Used when a Java object already exists and only a managed wrapper is needed; transfer says
    /// whether the wrapper takes ownership of the passed reference.
    /// </summary>
    internal NativeBuffers(IntPtr javaReference, JniHandleOwnership transfer)
        : base(javaReference, transfer)
    {
    }

    [Register(".ctor", "()V", "")]
    public unsafe NativeBuffers()
        : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
    {
        // A handle is already present when the runtime built this wrapper around an existing Java
        // object, and creating a second Java instance then would be wrong.
        if (Handle != IntPtr.Zero)
            return;

        // Creation runs in three steps: allocate the Java object, bind its handle to this wrapper
        // with ownership of the local reference, then run the no-argument Java constructor.
        // Binding comes first so the constructor runs against a registered peer.
        var reference = _members.InstanceMethods.StartCreateInstance("()V", GetType(), null);
        SetHandle(reference.Handle, JniHandleOwnership.TransferLocalRef);
        _members.InstanceMethods.FinishCreateInstance("()V", this, null);
    }

    [Register("GetAssetsFileAsByteBuffer", "(Landroid/content/Context;Ljava/lang/String;)Ljava/nio/MappedByteBuffer;", "")]
    public static unsafe Java.Nio.MappedByteBuffer GetAssetsFileAsByteBuffer(Android.Content.Context context, string modelPath)
    {
        // The managed path is copied into a new Java string whose local reference this method owns
        // and must free.
        IntPtr nativePath = JNIEnv.NewString(modelPath);
        try
        {
            JniArgumentValue* args = stackalloc JniArgumentValue[2];
            args[0] = new JniArgumentValue(context == null ? IntPtr.Zero : context.Handle);
            args[1] = new JniArgumentValue(nativePath);
            // The member key is the Java method name, a dot, and its JNI signature; any mismatch
            // with the Java side makes the lookup fail at run time.
            var result = _members.StaticMethods.InvokeObjectMethod(
                "GetAssetsFileAsByteBuffer.(Landroid/content/Context;Ljava/lang/String;)Ljava/nio/MappedByteBuffer;", args);
            // TransferLocalRef hands the returned local reference to the new wrapper, which
            // becomes responsible for freeing it.
            return GetObject<Java.Nio.MappedByteBuffer>(result.Handle, JniHandleOwnership.TransferLocalRef);
        }
        finally
        {
            // Runs even when the call throws, so the temporary string never leaks. KeepAlive stops
            // the context wrapper from being collected, and its handle released, while Java is
            // still using it.
            JNIEnv.DeleteLocalRef(nativePath);
            GC.KeepAlive(context);
        }
    }

    [Register("GetFileAsByteBuffer", "(Ljava/lang/String;)Ljava/nio/MappedByteBuffer;", "")]
    public static unsafe Java.Nio.MappedByteBuffer GetFileAsByteBuffer(string modelPath)
    {
        IntPtr nativePath = JNIEnv.NewString(modelPath);
        try
        {
            JniArgumentValue* args = stackalloc JniArgumentValue[1];
            args[0] = new JniArgumentValue(nativePath);
            var result = _members.StaticMethods.InvokeObjectMethod(
                "GetFileAsByteBuffer.(Ljava/lang/String;)Ljava/nio/MappedByteBuffer;", args);
            return GetObject<Java.Nio.MappedByteBuffer>(result.Handle, JniHandleOwnership.TransferLocalRef);
        }
        finally
        {
            JNIEnv.DeleteLocalRef(nativePath);
        }
    }

    [Register("GetPhotoAsRgbByteBuffer", "([BII)Ljava/nio/ByteBuffer;", "")]
    public static unsafe Java.Nio.ByteBuffer GetPhotoAsRgbByteBuffer(byte[] bytes, int targetWidth, int targetHeight)
    {
        // The managed bytes are copied into a new Java byte array, so the Java method works on a
        // copy rather than on the caller's array.
        IntPtr nativeBytes = JNIEnv.NewArray(bytes);
        try
        {
            JniArgumentValue* args = stackalloc JniArgumentValue[3];
            args[0] = new JniArgumentValue(nativeBytes);
            // Width and height pass as plain JNI ints, with no range check on this side.
            args[1] = new JniArgumentValue(targetWidth);
            args[2] = new JniArgumentValue(targetHeight);
            var result = _members.StaticMethods.InvokeObjectMethod(
                "GetPhotoAsRgbByteBuffer.([BII)Ljava/nio/ByteBuffer;", args);
            return GetObject<Java.Nio.ByteBuffer>(result.Handle, JniHandleOwnership.TransferLocalRef);
        }
        finally
        {
            // When bytes is null there is nothing to copy back or free. Otherwise the Java array
            // is copied back into the managed array, so any change the Java side made to the bytes
            // becomes visible to the caller.
            if (bytes != null)
            {
                JNIEnv.CopyArray(nativeBytes, bytes);
                JNIEnv.DeleteLocalRef(nativeBytes);
            }
            GC.KeepAlive(bytes);
        }
    }

    /// <summary>
    /// Works like the three-argument overload but adds the crop aspect ratio as a fourth, float
    /// argument; the signature string is what selects this overload on the Java side.
    /// </summary>
    [Register("GetPhotoAsRgbByteBuffer", "([BIIF)Ljava/nio/ByteBuffer;", "")]
    public static unsafe Java.Nio.ByteBuffer GetPhotoAsRgbByteBuffer(byte[] bytes, int targetWidth, int targetHeight, float cropAspectRatio)
    {
        IntPtr nativeBytes = JNIEnv.NewArray(bytes);
        try
        {
            JniArgumentValue* args = stackalloc JniArgumentValue[4];
            args[0] = new JniArgumentValue(nativeBytes);
            args[1] = new JniArgumentValue(targetWidth);
            args[2] = new JniArgumentValue(targetHeight);
            args[3] = new JniArgumentValue(cropAspectRatio);
            var result = _members.StaticMethods.InvokeObjectMethod(
                "GetPhotoAsRgbByteBuffer.([BIIF)Ljava/nio/ByteBuffer;", args);
            return GetObject<Java.Nio.ByteBuffer>(result.Handle, JniHandleOwnership.TransferLocalRef);
        }
        finally
        {
            if (bytes != null)
            {
                JNIEnv.CopyArray(nativeBytes, bytes);
                JNIEnv.DeleteLocalRef(nativeBytes);
            }
            GC.KeepAlive(bytes);
        }
    }

    [Register("GetRrbByteBuffer", "(Landroid/graphics/Bitmap;)Ljava/nio/ByteBuffer;", "")]
    public static unsafe Java.Nio.ByteBuffer GetRrbByteBuffer(Android.Graphics.Bitmap resizedBitmap)
    {
        try
        {
            JniArgumentValue* args = stackalloc JniArgumentValue[1];
            // A null bitmap is passed to Java as a null reference rather than rejected here.
            args[0] = new JniArgumentValue(resizedBitmap == null ? IntPtr.Zero : resizedBitmap.Handle);
            var result = _members.StaticMethods.InvokeObjectMethod(
                "GetRrbByteBuffer.(Landroid/graphics/Bitmap;)Ljava/nio/ByteBuffer;", args);
            return GetObject<Java.Nio.ByteBuffer>(result.Handle, JniHandleOwnership.TransferLocalRef);
        }
        finally
        {
            // Keeps the bitmap wrapper alive until the Java call has finished with its handle.
            GC.KeepAlive(resizedBitmap);
        }
    }

    [Register("СropAndResizeBitmap", "([BIIF)Landroid/graphics/Bitmap;", "")]
    public static unsafe Android.Graphics.Bitmap СropAndResizeBitmap(byte[] bytes, int targetWidth, int targetHeight, float cropAspectRatio)
    {
        // Marshals its arguments the same way as the four-argument GetPhotoAsRgbByteBuffer, but
        // the Java result is wrapped as a Bitmap peer instead of a buffer.
        IntPtr nativeBytes = JNIEnv.NewArray(bytes);
        try
        {
            JniArgumentValue* args = stackalloc JniArgumentValue[4];
            args[0] = new JniArgumentValue(nativeBytes);
            args[1] = new JniArgumentValue(targetWidth);
            args[2] = new JniArgumentValue(targetHeight);
            args[3] = new JniArgumentValue(cropAspectRatio);
            var result = _members.StaticMethods.InvokeObjectMethod(
                "СropAndResizeBitmap.([BIIF)Landroid/graphics/Bitmap;", args);
            return GetObject<Android.Graphics.Bitmap>(result.Handle, JniHandleOwnership.TransferLocalRef);
        }
        finally
        {
            if (bytes != null)
            {
                JNIEnv.CopyArray(nativeBytes, bytes);
                JNIEnv.DeleteLocalRef(nativeBytes);
            }
            GC.KeepAlive(bytes);
        }
    }
}
