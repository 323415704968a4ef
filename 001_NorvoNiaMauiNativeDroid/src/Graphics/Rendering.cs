/*
 * Exposes a Java class's static rendering helpers and two static fields to C# through JNI. Each
 * wrapper method packs its arguments into a stack-allocated JniArgumentValue array, in the order
 * of the registered Java signature, and calls the matching static Java method through the shared
 * _members table. It then converts the returned primitive or object handle back to a managed
 * value. Object arguments travel as raw handles, with null sent as IntPtr.Zero, and are kept
 * reachable with GC.KeepAlive until the call returns. String arguments become JNI local references
 * first and are deleted in a finally block, so every member depends on _members resolving the Java
 * class.
 */
using Android.Runtime;
using Android.Media;
using Android.Renderscripts;
using Android.Graphics;
using Java.Interop;
using System.Collections.Generic;
using Java.Util;
using System;

namespace NorvoNia.Maui.Native.Droid.Graphics
{
	/// <summary>
	/// Maps this managed type to the named Java class; DoNotGenerateAcw = true means no Android
	/// callable wrapper is generated for it, so the Java class must already be present in the app.
	/// </summary>
	[Register("com/norvonia/nativetools/graphics/Rendering", DoNotGenerateAcw = true)]
	public sealed class Rendering : Java.Lang.Object
	{
		/// <summary>
		/// Single lookup table for the Java class's fields and methods; every member below resolves
		/// its JNI ID by a "name.signature" key, so each key must match the Java declaration
		/// exactly or the lookup fails at call time.
		/// </summary>
		private static readonly Java.Interop.JniPeerMembers _members = new XAPeerMembers("com/norvonia/nativetools/graphics/Rendering", typeof(Rendering));

		/// <summary>
		/// Reads the Java static field on every access and wraps the returned local reference,
		/// which the wrapper takes ownership of through TransferLocalRef; nothing is cached on the
		/// managed side.
		/// </summary>
		[Register("RANDOM")]
		public static Java.Util.Random Random => Java.Lang.Object.GetObject<Java.Util.Random>(_members.StaticFields.GetObjectValue("RANDOM.Ljava/util/Random;").Handle, JniHandleOwnership.TransferLocalRef);

		/// <summary>
		/// Raw JNI handle of the Java class; the new modifier hides the base member of the same
		/// name.
		/// </summary>
		internal static new IntPtr class_ref => _members.JniPeerType.PeerReference.Handle;

		/// <summary>
		/// Points the base Java.Lang.Object machinery at this class's lookup table for instance
		/// calls.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public override Java.Interop.JniPeerMembers JniPeerMembers => _members;

		/// <summary>
		/// Together with ThresholdType below, identifies this binding's Java class and managed type
		/// to the base class.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		protected override Type ThresholdType => _members.ManagedPeerType;

		/// <summary>
		/// Backed by the Java boolean static field (".Z" is the JNI boolean type code); both
		/// accessors go straight to Java, so a set is visible to Java code at once and no managed
		/// copy exists.
		/// </summary>
		[Register("Verbose")]
		public static bool Verbose
		{
			get => _members.StaticFields.GetBooleanValue("Verbose.Z");
			set => _members.StaticFields.SetValue("Verbose.Z", value);
		}

		/// <summary>
		/// Used when wrapping an already existing Java object; transfer states whether this wrapper
		/// takes over the given reference.
		/// </summary>
		internal Rendering(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		/// <summary>
		/// Starts with a zero handle and DoNotTransfer so no Java object is attached until the
		/// steps below run.
		/// </summary>
		[Register(".ctor", "()V", "")]
		public unsafe Rendering() : base((System.IntPtr)IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle already set here means the peer is being bound to an existing Java
			// instance, so creating a second Java object is skipped.
			if (((Java.Lang.Object)(object)this).Handle != IntPtr.Zero)
				return;
			// Creates the Java object for the runtime type of this with no arguments, matching
			// "()V"; the handle must be stored with SetHandle before FinishCreateInstance, which
			// completes construction against this peer.
			Java.Interop.JniObjectReference val = _members.InstanceMethods.StartCreateInstance("()V", ((object)this).GetType(), (Java.Interop.JniArgumentValue*)null);
			((Java.Lang.Object)this).SetHandle(val.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance("()V", (Java.Interop.IJavaPeerable)(object)this, (Java.Interop.JniArgumentValue*)null);
		}


		/// <summary>
		/// Each get calls the Java method again and wraps the returned list's local reference,
		/// which the wrapper then owns through TransferLocalRef.
		/// </summary>
		public static unsafe System.Collections.Generic.IList<string> AvailableSplinePresets
		{
			[Register("GetAvailableSplinePresets", "()Ljava/util/List;", "")]
			get
			{
				return Android.Runtime.JavaList<string>.FromJniHandle(_members.StaticMethods.InvokeObjectMethod("GetAvailableSplinePresets.()Ljava/util/List;", (Java.Interop.JniArgumentValue*)null).Handle, Android.Runtime.JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Sends five arguments in signature order (rs, id, red, green, blue) and returns the Java
		/// method's boolean result unchanged.
		/// </summary>
		[Register("AddUpdateSplinesPreset", "(Landroid/renderscript/RenderScript;Ljava/lang/String;Lcom/norvonia/nativetools/graphics/ChannelSpline;Lcom/norvonia/nativetools/graphics/ChannelSpline;Lcom/norvonia/nativetools/graphics/ChannelSpline;)Z", "")]
		public static unsafe bool AddUpdateSplinesPreset(RenderScript rs, string id, ChannelSpline red, ChannelSpline green, ChannelSpline blue)
		{
			// The preset id must be a Java string before the call; this local reference is
			// released in the finally block.
			IntPtr intPtr = JNIEnv.NewString(id);

			bool result;
			try
			{
				// Slot positions must follow the signature string, since Java reads each slot as
				// the type declared at that position.
				JniArgumentValue* ptr = stackalloc JniArgumentValue[5];
				Java.Lang.Object val = (Java.Lang.Object)(object)rs;
				// A null managed argument is sent as IntPtr.Zero, so Java receives null instead of
				// the wrapper throwing here.
				ptr[0] = new JniArgumentValue((object)val == null ? IntPtr.Zero : ((Java.Lang.Object)val).Handle);
				ptr[1] = new JniArgumentValue(intPtr);
				val = (Java.Lang.Object)(object)red;
				ptr[2] = new JniArgumentValue((object)val == null ? IntPtr.Zero : ((Java.Lang.Object)val).Handle);
				val = (Java.Lang.Object)(object)green;
				ptr[3] = new JniArgumentValue((object)val == null ? IntPtr.Zero : ((Java.Lang.Object)val).Handle);
				val = (Java.Lang.Object)(object)blue;
				ptr[4] = new JniArgumentValue((object)val == null ? IntPtr.Zero : ((Java.Lang.Object)val).Handle);
				result = _members.StaticMethods.InvokeBooleanMethod("AddUpdateSplinesPreset.(Landroid/renderscript/RenderScript;Ljava/lang/String;Lcom/norvonia/nativetools/graphics/ChannelSpline;Lcom/norvonia/nativetools/graphics/ChannelSpline;Lcom/norvonia/nativetools/graphics/ChannelSpline;)Z", ptr);
			}
			finally
			{
				// Runs even if the Java call throws, so the string reference is never leaked; the
				// KeepAlive calls keep each wrapper reachable until here so its handle stays valid
				// throughout the call.
				JNIEnv.DeleteLocalRef(intPtr);
				GC.KeepAlive(rs);
				GC.KeepAlive(red);
				GC.KeepAlive(green);
				GC.KeepAlive(blue);
			}
			return result;
		}

		/// <summary>
		/// Eight slots: four object handles, the renderer in the position the signature declares
		/// for the script class, then rotation as int, gamma as float and bw and invert as booleans
		/// (I F Z Z).
		/// </summary>
		[Register("BlitAdjust", "(Landroid/renderscript/RenderScript;Lcom/norvonia/nativetools/graphics/ScriptC_Scripts;Landroid/media/Image;Landroid/renderscript/Allocation;IFZZ)Z", "")]
		public unsafe static bool BlitAdjust(RenderScript rs, RenderScripts renderer, Image image, Allocation outTexture, int rotation, float gamma, bool bw, bool invert)
		{
			bool result;
			try
			{
				JniArgumentValue* ptr = stackalloc JniArgumentValue[8];
				Java.Lang.Object val = (Java.Lang.Object)(object)rs;
				ptr[0] = new JniArgumentValue((object)val == null ? IntPtr.Zero : ((Java.Lang.Object)val).Handle);
				val = (Java.Lang.Object)(object)renderer;
				ptr[1] = new JniArgumentValue((object)val == null ? IntPtr.Zero : ((Java.Lang.Object)val).Handle);
				val = (Java.Lang.Object)(object)image;
				ptr[2] = new JniArgumentValue((object)val == null ? IntPtr.Zero : ((Java.Lang.Object)val).Handle);
				val = (Java.Lang.Object)(object)outTexture;
				ptr[3] = new JniArgumentValue((object)val == null ? IntPtr.Zero : ((Java.Lang.Object)val).Handle);
				ptr[4] = new JniArgumentValue(rotation);
				ptr[5] = new JniArgumentValue(gamma);
				ptr[6] = new JniArgumentValue(bw);
				ptr[7] = new JniArgumentValue(invert);
				// The Java boolean result is returned after the finally block has run.
				result = _members.StaticMethods.InvokeBooleanMethod("BlitAdjust.(Landroid/renderscript/RenderScript;Lcom/norvonia/nativetools/graphics/ScriptC_Scripts;Landroid/media/Image;Landroid/renderscript/Allocation;IFZZ)Z", ptr);
			}
			finally
			{
				GC.KeepAlive(rs);
				GC.KeepAlive(renderer);
				GC.KeepAlive(image);
				GC.KeepAlive(outTexture);
			}
			return result;
		}

		/// <summary>
		/// Eight slots: rs, image and outTexture, the three spline handles, then gamma as float and
		/// bw as boolean, in that order.
		/// </summary>
		[Register("BlitWithFiltersYuv420888toRGB", "(Landroid/renderscript/RenderScript;Landroid/media/Image;Landroid/renderscript/Allocation;Lcom/norvonia/nativetools/graphics/ChannelSpline;Lcom/norvonia/nativetools/graphics/ChannelSpline;Lcom/norvonia/nativetools/graphics/ChannelSpline;FZ)Z", "")]
		public unsafe static bool BlitWithFiltersYuv420888toRGB(RenderScript rs, Image image, Allocation outTexture, ChannelSpline red, ChannelSpline green, ChannelSpline blue, float gamma, bool bw)
		{
			bool result;
			try
			{
				JniArgumentValue* ptr = stackalloc JniArgumentValue[8];
				Java.Lang.Object val = (Java.Lang.Object)(object)rs;
				ptr[0] = new JniArgumentValue((object)val == null ? IntPtr.Zero : ((Java.Lang.Object)val).Handle);
				val = (Java.Lang.Object)(object)image;
				ptr[1] = new JniArgumentValue((object)val == null ? IntPtr.Zero : ((Java.Lang.Object)val).Handle);
				val = (Java.Lang.Object)(object)outTexture;
				ptr[2] = new JniArgumentValue((object)val == null ? IntPtr.Zero : ((Java.Lang.Object)val).Handle);
				val = (Java.Lang.Object)(object)red;
				ptr[3] = new JniArgumentValue((object)val == null ? IntPtr.Zero : ((Java.Lang.Object)val).Handle);
				val = (Java.Lang.Object)(object)green;
				ptr[4] = new JniArgumentValue((object)val == null ? IntPtr.Zero : ((Java.Lang.Object)val).Handle);
				val = (Java.Lang.Object)(object)blue;
				ptr[5] = new JniArgumentValue((object)val == null ? IntPtr.Zero : ((Java.Lang.Object)val).Handle);
				ptr[6] = new JniArgumentValue(gamma);
				ptr[7] = new JniArgumentValue(bw);
				result = _members.StaticMethods.InvokeBooleanMethod("BlitWithFiltersYuv420888toRGB.(Landroid/renderscript/RenderScript;Landroid/media/Image;Landroid/renderscript/Allocation;Lcom/norvonia/nativetools/graphics/ChannelSpline;Lcom/norvonia/nativetools/graphics/ChannelSpline;Lcom/norvonia/nativetools/graphics/ChannelSpline;FZ)Z", ptr);
			}
			finally
			{
				GC.KeepAlive(rs);
				GC.KeepAlive(image);
				GC.KeepAlive(outTexture);
				GC.KeepAlive(red);
				GC.KeepAlive(green);
				GC.KeepAlive(blue);
			}
			return result;
		}

		/// <summary>
		/// Seven slots: rs, the renderer, the LUT script, image and outTexture as handles, then
		/// rotation as int and gamma as float (I F).
		/// </summary>
		[Register("BlitWithLUT", "(Landroid/renderscript/RenderScript;Lcom/norvonia/nativetools/graphics/ScriptC_Scripts;Landroid/renderscript/ScriptIntrinsicLUT;Landroid/media/Image;Landroid/renderscript/Allocation;IF)Z", "")]
		public unsafe static bool BlitWithLUT(RenderScript rs, RenderScripts renderer, ScriptIntrinsicLUT rendererLut, Image image, Allocation outTexture, int rotation, float gamma)
		{
			bool result;
			try
			{
				JniArgumentValue* ptr = stackalloc JniArgumentValue[7];
				Java.Lang.Object val = (Java.Lang.Object)(object)rs;
				ptr[0] = new JniArgumentValue((object)val == null ? IntPtr.Zero : ((Java.Lang.Object)val).Handle);
				val = (Java.Lang.Object)(object)renderer;
				ptr[1] = new JniArgumentValue((object)val == null ? IntPtr.Zero : ((Java.Lang.Object)val).Handle);
				val = (Java.Lang.Object)(object)rendererLut;
				ptr[2] = new JniArgumentValue((object)val == null ? IntPtr.Zero : ((Java.Lang.Object)val).Handle);
				val = (Java.Lang.Object)(object)image;
				ptr[3] = new JniArgumentValue((object)val == null ? IntPtr.Zero : ((Java.Lang.Object)val).Handle);
				val = (Java.Lang.Object)(object)outTexture;
				ptr[4] = new JniArgumentValue((object)val == null ? IntPtr.Zero : ((Java.Lang.Object)val).Handle);
				ptr[5] = new JniArgumentValue(rotation);
				ptr[6] = new JniArgumentValue(gamma);
				result = _members.StaticMethods.InvokeBooleanMethod("BlitWithLUT.(Landroid/renderscript/RenderScript;Lcom/norvonia/nativetools/graphics/ScriptC_Scripts;Landroid/renderscript/ScriptIntrinsicLUT;Landroid/media/Image;Landroid/renderscript/Allocation;IF)Z", ptr);
			}
			finally
			{
				GC.KeepAlive(rs);
				GC.KeepAlive(renderer);
				GC.KeepAlive(rendererLut);
				GC.KeepAlive(image);
				GC.KeepAlive(outTexture);
			}
			return result;
		}

		/// <summary>
		/// Six slots: three object handles, the preset id string, then gamma and bw; the id follows
		/// the same create-then-delete rule as in AddUpdateSplinesPreset.
		/// </summary>
		[Register("BlitWithPresetYuv420888toRGB", "(Landroid/renderscript/RenderScript;Landroid/media/Image;Landroid/renderscript/Allocation;Ljava/lang/String;FZ)Z", "")]
		public unsafe static bool BlitWithPresetYuv420888toRGB(RenderScript rs, Image image, Allocation outTexture, string presetId, float gamma, bool bw)
		{
			IntPtr intPtr = JNIEnv.NewString(presetId);

			bool result;
			try
			{
				JniArgumentValue* ptr = stackalloc JniArgumentValue[6];
				Java.Lang.Object val = (Java.Lang.Object)(object)rs;
				ptr[0] = new JniArgumentValue((object)val == null ? IntPtr.Zero : ((Java.Lang.Object)val).Handle);
				val = (Java.Lang.Object)(object)image;
				ptr[1] = new JniArgumentValue((object)val == null ? IntPtr.Zero : ((Java.Lang.Object)val).Handle);
				val = (Java.Lang.Object)(object)outTexture;
				ptr[2] = new JniArgumentValue((object)val == null ? IntPtr.Zero : ((Java.Lang.Object)val).Handle);
				ptr[3] = new JniArgumentValue(intPtr);
				ptr[4] = new JniArgumentValue(gamma);
				ptr[5] = new JniArgumentValue(bw);
				result = _members.StaticMethods.InvokeBooleanMethod("BlitWithPresetYuv420888toRGB.(Landroid/renderscript/RenderScript;Landroid/media/Image;Landroid/renderscript/Allocation;Ljava/lang/String;FZ)Z", ptr);
			}
			finally
			{
				// Releases the preset string reference whether or not the call succeeded.
				JNIEnv.DeleteLocalRef(intPtr);
				GC.KeepAlive(rs);
				GC.KeepAlive(image);
				GC.KeepAlive(outTexture);
			}
			return result;
		}

		/// <summary>
		/// Three handles only, with no tuning values; the boolean result comes straight from Java.
		/// </summary>
		[Register("BlitYuv420888toRGB", "(Landroid/renderscript/RenderScript;Landroid/media/Image;Landroid/renderscript/Allocation;)Z", "")]
		public unsafe static bool BlitYuv420888toRGB(RenderScript rs, Image image, Allocation outTexture)
		{
			bool result;
			try
			{
				JniArgumentValue* ptr = stackalloc JniArgumentValue[3];
				Java.Lang.Object val = (Java.Lang.Object)(object)rs;
				ptr[0] = new JniArgumentValue((object)val == null ? IntPtr.Zero : ((Java.Lang.Object)val).Handle);
				val = (Java.Lang.Object)(object)image;
				ptr[1] = new JniArgumentValue((object)val == null ? IntPtr.Zero : ((Java.Lang.Object)val).Handle);
				val = (Java.Lang.Object)(object)outTexture;
				ptr[2] = new JniArgumentValue((object)val == null ? IntPtr.Zero : ((Java.Lang.Object)val).Handle);
				result = _members.StaticMethods.InvokeBooleanMethod("BlitYuv420888toRGB.(Landroid/renderscript/RenderScript;Landroid/media/Image;Landroid/renderscript/Allocation;)Z", ptr);
			}
			finally
			{
				GC.KeepAlive(rs);
				GC.KeepAlive(image);
				GC.KeepAlive(outTexture);
			}
			return result;
		}

		/// <summary>
		/// Unlike the blit methods, this returns a Java object rather than a status flag.
		/// </summary>
		[Register("CreateRgbAllocationFromYUV420888", "(Landroid/renderscript/RenderScript;Lcom/norvonia/nativetools/graphics/ScriptC_Scripts;Landroid/media/Image;)Landroid/renderscript/Allocation;", "")]
		public unsafe static Allocation CreateRgbAllocationFromYUV420888(RenderScript rs, RenderScripts renderer, Image image)
		{
			try
			{
				JniArgumentValue* ptr = stackalloc JniArgumentValue[3];
				Java.Lang.Object val = (Java.Lang.Object)(object)rs;
				ptr[0] = new JniArgumentValue((object)val == null ? IntPtr.Zero : ((Java.Lang.Object)val).Handle);
				val = (Java.Lang.Object)(object)renderer;
				ptr[1] = new JniArgumentValue((object)val == null ? IntPtr.Zero : ((Java.Lang.Object)val).Handle);
				val = (Java.Lang.Object)(object)image;
				ptr[2] = new JniArgumentValue((object)val == null ? IntPtr.Zero : ((Java.Lang.Object)val).Handle);
				Java.Interop.JniObjectReference val2 = _members.StaticMethods.InvokeObjectMethod("CreateRgbAllocationFromYUV420888.(Landroid/renderscript/RenderScript;Lcom/norvonia/nativetools/graphics/ScriptC_Scripts;Landroid/media/Image;)Landroid/renderscript/Allocation;", ptr);
				// Wraps the returned local reference as an Allocation, and TransferLocalRef hands
				// that reference to the wrapper; the finally block still runs after this return.
				return Java.Lang.Object.GetObject<Allocation>(val2.Handle, JniHandleOwnership.TransferLocalRef);
			}
			finally
			{
				GC.KeepAlive(rs);
				GC.KeepAlive(renderer);
				GC.KeepAlive(image);
			}
		}

		/// <summary>
		/// Two handles in signature order; the call has no return value, so any effect happens on
		/// the Java side.
		/// </summary>
		[Register("TestOutput", "(Landroid/renderscript/RenderScript;Landroid/renderscript/Allocation;)V", "")]
		public unsafe static void TestOutput(RenderScript rs, Allocation outTexture)
		{
			try
			{
				JniArgumentValue* ptr = stackalloc JniArgumentValue[2];
				Java.Lang.Object val = (Java.Lang.Object)(object)rs;
				ptr[0] = new JniArgumentValue((object)val == null ? IntPtr.Zero : ((Java.Lang.Object)val).Handle);
				val = (Java.Lang.Object)(object)outTexture;
				ptr[1] = new JniArgumentValue((object)val == null ? IntPtr.Zero : ((Java.Lang.Object)val).Handle);
				// InvokeVoidMethod is used because the signature ends in "V".
				_members.StaticMethods.InvokeVoidMethod("TestOutput.(Landroid/renderscript/RenderScript;Landroid/renderscript/Allocation;)V", ptr);
			}
			finally
			{
				GC.KeepAlive(rs);
				GC.KeepAlive(outTexture);
			}
		}
	}
}
