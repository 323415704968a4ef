/*
 * Represents a Java exception class as a managed Java.Lang.Exception subclass. It can be created
 * from managed code with or without a message and cause, or wrapped around an existing Java object
 * through the protected handle constructor. Both public constructors create the Java object in
 * three steps and bind it to this wrapper, and they skip creation when a handle is already
 * attached.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace NorvoNia.Maui.Native.Droid.Graphics;

[Register("com/norvonia/nativetools/graphics/UserException", DoNotGenerateAcw = true)]
public class UserException : Java.Lang.Exception
{
    /// <summary>
    /// The peer-member table is keyed by the Java class name and supplies the constructor lookups
    /// for both signatures.
    /// </summary>
    private static readonly JniPeerMembers _members =
        new XAPeerMembers("com/norvonia/nativetools/graphics/UserException", typeof(UserException));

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

    protected UserException(IntPtr javaReference, JniHandleOwnership transfer)
        : base(javaReference, transfer)
    {
    }

    [Register(".ctor", "()V", "")]
    public unsafe UserException()
        : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
    {
        // A handle already exists when the runtime created this wrapper for an existing Java
        // exception, so no new Java object is made.
        if (Handle != IntPtr.Zero)
            return;

        var reference = _members.InstanceMethods.StartCreateInstance("()V", GetType(), null);
        SetHandle(reference.Handle, JniHandleOwnership.TransferLocalRef);
        _members.InstanceMethods.FinishCreateInstance("()V", this, null);
    }

    [Register(".ctor", "(Ljava/lang/String;Ljava/lang/Throwable;)V", "")]
    public unsafe UserException(string message, Java.Lang.Throwable cause)
        : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
    {
        if (Handle != IntPtr.Zero)
            return;

        // The same signature must be passed to both the start and the finish of creation so that
        // both select the same Java constructor.
        const string signature = "(Ljava/lang/String;Ljava/lang/Throwable;)V";
        // The message becomes a temporary Java string whose local reference this constructor owns.
        IntPtr nativeMessage = JNIEnv.NewString(message);
        try
        {
            JniArgumentValue* args = stackalloc JniArgumentValue[2];
            args[0] = new JniArgumentValue(nativeMessage);
            // A null cause is passed to Java as a null reference.
            args[1] = new JniArgumentValue(cause == null ? IntPtr.Zero : cause.Handle);
            var reference = _members.InstanceMethods.StartCreateInstance(signature, GetType(), args);
            SetHandle(reference.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance(signature, this, args);
        }
        finally
        {
            // Frees the temporary message string even if creation throws, and keeps the cause
            // wrapper alive until the Java constructor has used its handle.
            JNIEnv.DeleteLocalRef(nativeMessage);
            GC.KeepAlive(cause);
        }
    }
}
