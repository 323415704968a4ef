/*
 * Wraps a Java class whose two static methods each return a byte array, one named for 32-bit and
 * one for 64-bit, and copies each result into a managed array. The class can also be instantiated,
 * or subclassed through its protected handle constructor.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace NorvoNia.Maui.Native.Droid.Graphics;

[Register("com/norvonia/nativetools/graphics/ScriptsBitCode", DoNotGenerateAcw = true)]
public class ScriptsBitCode : Java.Lang.Object
{
    private static readonly JniPeerMembers _members =
        new XAPeerMembers("com/norvonia/nativetools/graphics/ScriptsBitCode", typeof(ScriptsBitCode));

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
    /// Protected, so subclasses can wrap an existing Java object; transfer decides who owns the
    /// reference.
    /// </summary>
    protected ScriptsBitCode(IntPtr javaReference, JniHandleOwnership transfer)
        : base(javaReference, transfer)
    {
    }

    [Register(".ctor", "()V", "")]
    public unsafe ScriptsBitCode()
        : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
    {
        if (Handle != IntPtr.Zero)
            return;

        var reference = _members.InstanceMethods.StartCreateInstance("()V", GetType(), null);
        SetHandle(reference.Handle, JniHandleOwnership.TransferLocalRef);
        _members.InstanceMethods.FinishCreateInstance("()V", this, null);
    }

    [Register("getBitCode32", "()[B", "")]
    public static unsafe byte[] GetBitCode32()
    {
        // The Java method takes no arguments, so a null argument pointer is passed.
        var result = _members.StaticMethods.InvokeObjectMethod("getBitCode32.()[B", null);
        // GetArray copies the Java array's contents into a new managed byte array and, with
        // TransferLocalRef, frees the returned local reference. The caller can therefore change
        // the result without affecting the Java side.
        return (byte[])JNIEnv.GetArray(result.Handle, JniHandleOwnership.TransferLocalRef, typeof(byte));
    }

    [Register("getBitCode64", "()[B", "")]
    public static unsafe byte[] GetBitCode64()
    {
        // Identical to GetBitCode32 except for the Java method it invokes.
        var result = _members.StaticMethods.InvokeObjectMethod("getBitCode64.()[B", null);
        return (byte[])JNIEnv.GetArray(result.Handle, JniHandleOwnership.TransferLocalRef, typeof(byte));
    }
}
