/*
 * Exposes a Java RenderScript script class to .NET through JNI, so managed code can bind and read
 * its scale-parameter and scale-result fields. All calls resolve the Java class and method IDs
 * through the shared static _members table, keyed by "name.signature" strings. Each public virtual
 * method has a static n_ callback and a lazily built delegate, named in its Register attribute, so
 * Java can call back into managed overrides. Construct the wrapper with a RenderScript context
 * before calling the bind or get methods, because they all act on the Java instance that the
 * constructor creates.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace NorvoNia.Maui.Native.Droid.Graphics;

[global::Android.Runtime.Register ("com/norvonia/nativetools/graphics/ScriptC_calc", DoNotGenerateAcw=true)]
public class ScriptC_calc : global::Android.Renderscripts.ScriptC
{
	/// <summary>
	/// Cache of the Java class and its method IDs, shared by every instance and used by all
	/// invocations below.
	/// </summary>
	static readonly JniPeerMembers _members = new XAPeerMembers ("com/norvonia/nativetools/graphics/ScriptC_calc", typeof (ScriptC_calc));

	/// <summary>
	/// Raw JNI handle of the Java class, taken from the same peer type as ThresholdClass.
	/// </summary>
	internal static IntPtr class_ref {
		get { return _members.JniPeerType.PeerReference.Handle; }
	}

	[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
	[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
	public override global::Java.Interop.JniPeerMembers JniPeerMembers {
		get { return _members; }
	}

	[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
	[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
	protected override IntPtr ThresholdClass {
		get { return _members.JniPeerType.PeerReference.Handle; }
	}

	[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
	[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
	protected override global::System.Type ThresholdType {
		get { return _members.ManagedPeerType; }
	}

	/// <summary>
	/// Wraps an existing Java instance; transfer decides whether this wrapper takes over the passed
	/// reference.
	/// </summary>
	protected ScriptC_calc (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
	{
	}

	[Register (".ctor", "(Landroid/renderscript/RenderScript;)V", "")]
	public unsafe ScriptC_calc (global::Android.Renderscripts.RenderScript rs)
		: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
	{
		// A nonzero Handle means a Java peer already exists for this object, so creating another
		// would orphan it.
		if (Handle != IntPtr.Zero)
			return;

		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null context is passed to Java as a zero handle rather than throwing here.
			__args [0] = new JniArgumentValue ((rs == null) ? IntPtr.Zero : ((global::Java.Lang.Object) rs).Handle);
			// Creation is split into two steps so the Java object exists and SetHandle can tie it
			// to this wrapper before its constructor finishes.
			var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/renderscript/RenderScript;)V", this.GetType (), __args);
			// TransferLocalRef makes the wrapper own the local reference that StartCreateInstance
			// returned.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("(Landroid/renderscript/RenderScript;)V", this, __args);
		} finally {
			// Only the raw handle of rs was passed, so this keeps the managed wrapper, and with it
			// the handle, alive until the JNI call has returned.
			global::System.GC.KeepAlive (rs);
		}
	}

	/// <summary>
	/// Built once and cached, so repeated registrations reuse the same delegate instead of
	/// allocating new ones.
	/// </summary>
	static Delegate? cb_bind_scaleParams_Lcom_norvonia_nativetools_graphics_ScriptField_ScaleSurfaceParams_;
#pragma warning disable 0169
	static Delegate GetBind_scaleParams_Lcom_norvonia_nativetools_graphics_ScriptField_ScaleSurfaceParams_Handler ()
	{
		// The check and the assignment are not locked, so two threads could each build a delegate;
		// either one works because both wrap the same method.
		if (cb_bind_scaleParams_Lcom_norvonia_nativetools_graphics_ScriptField_ScaleSurfaceParams_ == null)
			cb_bind_scaleParams_Lcom_norvonia_nativetools_graphics_ScriptField_ScaleSurfaceParams_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Bind_scaleParams_Lcom_norvonia_nativetools_graphics_ScriptField_ScaleSurfaceParams_);
		return cb_bind_scaleParams_Lcom_norvonia_nativetools_graphics_ScriptField_ScaleSurfaceParams_;
	}

	/// <summary>
	/// Entry point Java uses for bind_scaleParams; DoNotTransfer is used because the JNI frame, not
	/// this code, owns both incoming references.
	/// </summary>
	static void n_Bind_scaleParams_Lcom_norvonia_nativetools_graphics_ScriptField_ScaleSurfaceParams_ (IntPtr jnienv, IntPtr native__this, IntPtr native_v)
	{
		var __this = global::Java.Lang.Object.GetObject<global::NorvoNia.Maui.Native.Droid.Graphics.ScriptC_calc> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		var v = global::Java.Lang.Object.GetObject<global::NorvoNia.Maui.Native.Droid.Graphics.ScriptField_ScaleSurfaceParams> (native_v, JniHandleOwnership.DoNotTransfer)!;
		__this.Bind_scaleParams (v);
	}
#pragma warning restore 0169

	/// <summary>
	/// The third Register argument names the handler getter above, which links the Java method to
	/// n_Bind_scaleParams.
	/// </summary>
	[Register ("bind_scaleParams", "(Lcom/norvonia/nativetools/graphics/ScriptField_ScaleSurfaceParams;)V", "GetBind_scaleParams_Lcom_norvonia_nativetools_graphics_ScriptField_ScaleSurfaceParams_Handler")]
	public virtual unsafe void Bind_scaleParams (global::NorvoNia.Maui.Native.Droid.Graphics.ScriptField_ScaleSurfaceParams v)
	{
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// A null argument becomes a zero handle, so Java receives null.
			__args [0] = new JniArgumentValue ((v == null) ? IntPtr.Zero : ((global::Java.Lang.Object) v).Handle);
			// Virtual dispatch means a Java subclass override of bind_scaleParams is honoured.
			_members.InstanceMethods.InvokeVirtualVoidMethod ("bind_scaleParams.(Lcom/norvonia/nativetools/graphics/ScriptField_ScaleSurfaceParams;)V", this, __args);
		} finally {
			// Keeps v reachable until the call returns, since Java only received its raw handle.
			global::System.GC.KeepAlive (v);
		}
	}

	static Delegate? cb_bind_scaleResult_Lcom_norvonia_nativetools_graphics_ScriptField_ScaleSurfaceResult_;
#pragma warning disable 0169
	static Delegate GetBind_scaleResult_Lcom_norvonia_nativetools_graphics_ScriptField_ScaleSurfaceResult_Handler ()
	{
		if (cb_bind_scaleResult_Lcom_norvonia_nativetools_graphics_ScriptField_ScaleSurfaceResult_ == null)
			cb_bind_scaleResult_Lcom_norvonia_nativetools_graphics_ScriptField_ScaleSurfaceResult_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_Bind_scaleResult_Lcom_norvonia_nativetools_graphics_ScriptField_ScaleSurfaceResult_);
		return cb_bind_scaleResult_Lcom_norvonia_nativetools_graphics_ScriptField_ScaleSurfaceResult_;
	}

	/// <summary>
	/// Entry point for bind_scaleResult, built the same way as the scaleParams callback.
	/// </summary>
	static void n_Bind_scaleResult_Lcom_norvonia_nativetools_graphics_ScriptField_ScaleSurfaceResult_ (IntPtr jnienv, IntPtr native__this, IntPtr native_v)
	{
		var __this = global::Java.Lang.Object.GetObject<global::NorvoNia.Maui.Native.Droid.Graphics.ScriptC_calc> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		var v = global::Java.Lang.Object.GetObject<global::NorvoNia.Maui.Native.Droid.Graphics.ScriptField_ScaleSurfaceResult> (native_v, JniHandleOwnership.DoNotTransfer)!;
		__this.Bind_scaleResult (v);
	}
#pragma warning restore 0169

	[Register ("bind_scaleResult", "(Lcom/norvonia/nativetools/graphics/ScriptField_ScaleSurfaceResult;)V", "GetBind_scaleResult_Lcom_norvonia_nativetools_graphics_ScriptField_ScaleSurfaceResult_Handler")]
	public virtual unsafe void Bind_scaleResult (global::NorvoNia.Maui.Native.Droid.Graphics.ScriptField_ScaleSurfaceResult v)
	{
		try {
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((v == null) ? IntPtr.Zero : ((global::Java.Lang.Object) v).Handle);
			// Sends the result field to the Java instance, with null becoming a zero handle as in
			// Bind_scaleParams.
			_members.InstanceMethods.InvokeVirtualVoidMethod ("bind_scaleResult.(Lcom/norvonia/nativetools/graphics/ScriptField_ScaleSurfaceResult;)V", this, __args);
		} finally {
			global::System.GC.KeepAlive (v);
		}
	}

	static Delegate? cb_get_scaleParams;
#pragma warning disable 0169
	static Delegate GetGet_scaleParamsHandler ()
	{
		if (cb_get_scaleParams == null)
			cb_get_scaleParams = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Get_scaleParams);
		return cb_get_scaleParams;
	}

	/// <summary>
	/// Returns a new local reference so the object survives back into the Java caller's frame.
	/// </summary>
	static IntPtr n_Get_scaleParams (IntPtr jnienv, IntPtr native__this)
	{
		var __this = global::Java.Lang.Object.GetObject<global::NorvoNia.Maui.Native.Droid.Graphics.ScriptC_calc> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		return JNIEnv.ToLocalJniHandle (__this.Get_scaleParams ());
	}
#pragma warning restore 0169

	[Register ("get_scaleParams", "()Lcom/norvonia/nativetools/graphics/ScriptField_ScaleSurfaceParams;", "GetGet_scaleParamsHandler")]
	public virtual unsafe global::NorvoNia.Maui.Native.Droid.Graphics.ScriptField_ScaleSurfaceParams Get_scaleParams ()
	{
		const string __id = "get_scaleParams.()Lcom/norvonia/nativetools/graphics/ScriptField_ScaleSurfaceParams;";
		// Passes null as the argument pointer because the Java getter takes no parameters.
		var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
		// TransferLocalRef lets the returned wrapper take over the local reference, and the ! only
		// silences the nullable warning without checking anything.
		return global::Java.Lang.Object.GetObject<global::NorvoNia.Maui.Native.Droid.Graphics.ScriptField_ScaleSurfaceParams> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
	}

	static Delegate? cb_get_scaleResult;
#pragma warning disable 0169
	static Delegate GetGet_scaleResultHandler ()
	{
		if (cb_get_scaleResult == null)
			cb_get_scaleResult = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_Get_scaleResult);
		return cb_get_scaleResult;
	}

	/// <summary>
	/// Java-side entry for get_scaleResult, returning a fresh local reference as n_Get_scaleParams
	/// does.
	/// </summary>
	static IntPtr n_Get_scaleResult (IntPtr jnienv, IntPtr native__this)
	{
		var __this = global::Java.Lang.Object.GetObject<global::NorvoNia.Maui.Native.Droid.Graphics.ScriptC_calc> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
		return JNIEnv.ToLocalJniHandle (__this.Get_scaleResult ());
	}
#pragma warning restore 0169

	[Register ("get_scaleResult", "()Lcom/norvonia/nativetools/graphics/ScriptField_ScaleSurfaceResult;", "GetGet_scaleResultHandler")]
	public virtual unsafe global::NorvoNia.Maui.Native.Droid.Graphics.ScriptField_ScaleSurfaceResult Get_scaleResult ()
	{
		const string __id = "get_scaleResult.()Lcom/norvonia/nativetools/graphics/ScriptField_ScaleSurfaceResult;";
		// Calls get_scaleResult virtually on the Java instance with no arguments.
		var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
		// Wraps the returned object, taking over its local reference just as Get_scaleParams does.
		return global::Java.Lang.Object.GetObject<global::NorvoNia.Maui.Native.Droid.Graphics.ScriptField_ScaleSurfaceResult> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
	}
}
