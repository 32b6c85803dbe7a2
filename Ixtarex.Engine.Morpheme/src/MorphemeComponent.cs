/*
 * Binds a scene component to one native animated character reached through P/Invoke, with every
 * native call taking the handle held in self. OnCreate finds the world's MorphemeSystemComponent
 * and constructs the native object against it. RegisterMorpheme then creates the character at the
 * object's world pose, reserves animations for the rig name and adds the component to the system.
 * That call comes from OnStart or from the system's update-start event. While registered, each
 * OnPostUpdate raises the begin event, advances the network by the frame time, turns discrete
 * events and broadcast messages into C# events, and raises the end event. OnDestroy undoes
 * registration and then releases the handle.
 */
using System;
using System.Runtime.InteropServices;
using Ixtarex.Util;
using Ixtarex.Templates;
using Ixtarex.Sequences;

namespace Ixtarex.Engine
{
  /// <summary>
  /// Each instance holds one native object at a time, in self, and native calls pass it as their
  /// first argument, so they are valid only between ConstructNative and CloseHandle. The
  /// registration state (_isRegistered, rCharacterDef, rMorphemeRigName) must stay paired between
  /// RegisterMorpheme and UnregisterMorpheme.
  /// </summary>
  [Scriptable]
  [Component("Animation/Morpheme", false)]
  public class MorphemeComponent : Component, IDisposable, INativeReference
  {
    /// <summary>
    /// Every import names "__Internal", so its symbol is resolved from the running executable's own
    /// exports rather than from a separately loaded library, and each uses Cdecl to match those
    /// exports. Destruct is reached only from CloseHandle and only when autoDestroy is set; self is
    /// zeroed right after, so the same handle is not passed to it twice.
    /// </summary>
    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_Destruct")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_Destruct(IntPtr self);

    /// <summary>
    /// Takes the system's native pointer, which OnCreate reads from the system's
    /// INativeReference.Self, and returns the new object's pointer. ConstructNative stores that
    /// pointer through InitSelf with autoDestroy left at true, which makes this instance
    /// responsible for the later Destruct.
    /// </summary>
    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_Construct")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern IntPtr MorphemeComponent_Construct(IntPtr morphemeSystem);

    /// <summary>
    /// Booleans crossing the boundary carry MarshalAs(UnmanagedType.I1), so they travel as a single
    /// byte. Without it the marshaller would use a four-byte Win32 BOOL, and the two sides would
    /// disagree on the width.
    /// </summary>
    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_SetActive")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_SetActive(IntPtr self, [MarshalAs(UnmanagedType.I1)] bool active);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_Terminate")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_Terminate(IntPtr self);

    /// <summary>
    /// Creates the character from a definition handle and a rig name, at position (px, py, pz) with
    /// rotation quaternion (qx, qy, qz, qw) and a uniform scale. RegisterMorpheme passes the
    /// object's world position, its world rotation and 1.0. The rig name is marshalled with the
    /// default character set into a temporary native copy that lives only for the call. A false
    /// return stops registration before anything is reserved.
    /// </summary>
    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_CreateMorphemeCharacter_private")]
    [return: MarshalAs(UnmanagedType.I1)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern bool MorphemeComponent_CreateMorphemeCharacter_private(IntPtr self, IntPtr characterDef, string rigName, float px, float py, float pz, float qx, float qy, float qz, float qw, float scale);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_SetMorphemeThreadId")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_SetMorphemeThreadId(IntPtr self, int idx);

    /// <summary>
    /// The update is split into four phases that share one deltaTime in seconds. OnPostUpdate does
    /// not use them; it drives the whole step through the single MorphemeComponent_UpdateNetwork
    /// call.
    /// </summary>
    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_UpdateNetworkPreCharacterControllerThreaded")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_UpdateNetworkPreCharacterControllerThreaded(IntPtr self, float deltaTime);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_UpdateNetworkCharacterControllerNotSafe")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_UpdateNetworkCharacterControllerNotSafe(IntPtr self, float deltaTime);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_UpdateNetworkPostCharacterControllerThreaded")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_UpdateNetworkPostCharacterControllerThreaded(IntPtr self, float deltaTime);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_UpdateNetworkFinishNotSafe")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_UpdateNetworkFinishNotSafe(IntPtr self, float deltaTime);

    /// <summary>
    /// OnPostUpdate reaches this through UpdateNetwork with World.DeltaTime.Seconds, so at 60
    /// frames per second each step is about 0.0167.
    /// </summary>
    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_UpdateNetwork")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_UpdateNetwork(IntPtr self, float deltaTime);

    /// <summary>
    /// Unlike the update calls, this one takes no time step.
    /// </summary>
    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_PostUpdateNetwork")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_PostUpdateNetwork(IntPtr self);

    /// <summary>
    /// The single-bone getters write one value for bone id into memory at the given address. That
    /// address must point to storage the native side may write for the whole call, such as a pinned
    /// buffer.
    /// </summary>
    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetLocalBonePos_private")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_GetLocalBonePos_private(IntPtr self, int id, IntPtr pos);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetLocalBoneScale_private")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_GetLocalBoneScale_private(IntPtr self, int id, IntPtr scale);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetLocalBoneQuat_private")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_GetLocalBoneQuat_private(IntPtr self, int id, IntPtr q);

    /// <summary>
    /// The plural getters write bonesCount entries in one call, so the buffer behind the pointer
    /// must hold at least that many. The bones*PinnedPointer fields are of the wrapper type used
    /// for such buffers.
    /// </summary>
    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetLocalBonesPos_private")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_GetLocalBonesPos_private(IntPtr self, int bonesCount, IntPtr pos);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetLocalBonesScale_private")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_GetLocalBonesScale_private(IntPtr self, int bonesCount, IntPtr scale);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetLocalBonesQuat_private")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_GetLocalBonesQuat_private(IntPtr self, int bonesCount, IntPtr q);

    /// <summary>
    /// The world-space poses of the physics controller and of the visual root are read and written
    /// through pointers rather than by value. Each getter fills the pointed-to value and each
    /// setter reads it, so both need memory that stays in place during the call.
    /// </summary>
    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetWorldPhysicControllerPos_private")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_GetWorldPhysicControllerPos_private(IntPtr self, IntPtr pos);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetWorldPhysicControllerQuat_private")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_GetWorldPhysicControllerQuat_private(IntPtr self, IntPtr q);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_SetWorldPhysicControllerQuat_private")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_SetWorldPhysicControllerQuat_private(IntPtr self, IntPtr quat);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_SetWorldPhysicControllerPos_private")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_SetWorldPhysicControllerPos_private(IntPtr self, IntPtr pos);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetWorldVisualPos_private")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_GetWorldVisualPos_private(IntPtr self, IntPtr pos);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_SetWorldVisualPos_private")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_SetWorldVisualPos_private(IntPtr self, IntPtr pos);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetWorldVisualQuat_private")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_GetWorldVisualQuat_private(IntPtr self, IntPtr q);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_SetWorldVisualQuat_private")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_SetWorldVisualQuat_private(IntPtr self, IntPtr quat);

    /// <summary>
    /// Vector3 control parameters also pass by pointer, like the pose calls; their node ids come
    /// from GetNodeIDFromNodeName.
    /// </summary>
    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_SetVector3_private")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_SetVector3_private(IntPtr self, int nodeId, IntPtr Value);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetVector3_private")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_GetVector3_private(IntPtr self, int nodeId, IntPtr pos);

    /// <summary>
    /// The count reported here is what sizes the buffers that the plural bone getters fill.
    /// </summary>
    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetBoneCount")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern int MorphemeComponent_GetBoneCount(IntPtr self);

    /// <summary>
    /// The name comes back as a raw pointer instead of a string, so the marshaller does not try to
    /// free native memory. The text can be read with Marshal.PtrToStringAnsi, as UpdateEvents does
    /// for track and event names.
    /// </summary>
    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetBoneName")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern IntPtr MorphemeComponent_GetBoneName(IntPtr self, int id);

    /// <summary>
    /// These are getter and setter pairs for per-character switches, each exchanging a one-byte
    /// bool.
    /// </summary>
    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetUpdateBoneTransforms")]
    [return: MarshalAs(UnmanagedType.I1)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern bool MorphemeComponent_GetUpdateBoneTransforms(IntPtr self);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_SetUpdateBoneTransforms")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_SetUpdateBoneTransforms(IntPtr self, [MarshalAs(UnmanagedType.I1)] bool update);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetUpdateTrajectory")]
    [return: MarshalAs(UnmanagedType.I1)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern bool MorphemeComponent_GetUpdateTrajectory(IntPtr self);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_SetUpdateTrajectory")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_SetUpdateTrajectory(IntPtr self, [MarshalAs(UnmanagedType.I1)] bool update);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_UpdateBonesTransforms")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_UpdateBonesTransforms(IntPtr self, IntPtr worldTransforms);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetControllerGravityEnabled")]
    [return: MarshalAs(UnmanagedType.I1)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern bool MorphemeComponent_GetControllerGravityEnabled(IntPtr self);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_SetControllerGravityEnabled")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_SetControllerGravityEnabled(IntPtr self, [MarshalAs(UnmanagedType.I1)] bool enabled);

    /// <summary>
    /// Returns a float for a node id, which comes from the same name or tag lookups used for
    /// control parameters.
    /// </summary>
    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetAnimationDuration")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern float MorphemeComponent_GetAnimationDuration(IntPtr self, int nodeId);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetAnimSetName")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern IntPtr MorphemeComponent_GetAnimSetName(IntPtr self, int animSetIndex);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_IsInRagdoll")]
    [return: MarshalAs(UnmanagedType.I1)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern bool MorphemeComponent_IsInRagdoll(IntPtr self);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_InitNetworkSerialization")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_InitNetworkSerialization(IntPtr self);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_InitNetworkSerializationPacket")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_InitNetworkSerializationPacket(IntPtr self);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_SetAllControlParamSerialization")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_SetAllControlParamSerialization(IntPtr self, [MarshalAs(UnmanagedType.I1)] bool serialize);

    /// <summary>
    /// The control-parameter description comes in two forms that share the serialize and
    /// quantiseFloat flags and the bitsOfPrecision count. One form takes quantiseFactor and
    /// quantiseOffset; the other takes minValue and maxValue.
    /// </summary>
    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_SetControlParamSerializationDesc")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_SetControlParamSerializationDesc(IntPtr self, int nodeId, [MarshalAs(UnmanagedType.I1)] bool serialize, [MarshalAs(UnmanagedType.I1)] bool quantiseFloat, float quantiseFactor, float quantiseOffset, int bitsOfPrecision);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_SetControlParamSerializationDescWithRange")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_SetControlParamSerializationDescWithRange(IntPtr self, int nodeId, [MarshalAs(UnmanagedType.I1)] bool serialize, [MarshalAs(UnmanagedType.I1)] bool quantiseFloat, float minValue, float maxValue, int bitsOfPrecision);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_SetSerializeMessageID")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_SetSerializeMessageID(IntPtr self, int messageId, [MarshalAs(UnmanagedType.I1)] bool serialize);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_SetNetworkSyncPacket")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_SetNetworkSyncPacket(IntPtr self, IntPtr data);

    /// <summary>
    /// SetNetworkSyncPacket reads a packet from a pointer, and CreateNetworkSyncPacket returns one
    /// as a pointer. That pointer carries no length, so copying the packet also needs
    /// GetNetworkSyncPacketSize.
    /// </summary>
    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_CreateNetworkSyncPacket")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern IntPtr MorphemeComponent_CreateNetworkSyncPacket(IntPtr self);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetNetworkSyncPacketSize")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern int MorphemeComponent_GetNetworkSyncPacketSize(IntPtr self);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_ClearAllNetworkSerializationMessage")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_ClearAllNetworkSerializationMessage(IntPtr self);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetIsNetworkSerializationEnabled")]
    [return: MarshalAs(UnmanagedType.I1)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern bool MorphemeComponent_GetIsNetworkSerializationEnabled(IntPtr self);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetNodeIDFromNodeName")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern int MorphemeComponent_GetNodeIDFromNodeName(IntPtr self, string nodeName);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetNodeIDFromTagName")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern int MorphemeComponent_GetNodeIDFromTagName(IntPtr self, string tagName);

    /// <summary>
    /// The tag form fills the buffer at nodeIDArray and returns an int, while the single-id lookups
    /// return the id itself. All three marshal their string argument again on every call.
    /// </summary>
    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetNodeIDsFromTagName_private")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern int MorphemeComponent_GetNodeIDsFromTagName_private(IntPtr self, string tagName, IntPtr nodeIDArray);

    /// <summary>
    /// The node name comes back as a native pointer that can be read as ANSI text, like the event
    /// names.
    /// </summary>
    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetNodeNameFromNodeID")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern IntPtr MorphemeComponent_GetNodeNameFromNodeID(IntPtr self, int nodeID);

    /// <summary>
    /// maxLength tells the native side the capacity of the nodeIds buffer, which bounds how far it
    /// may write.
    /// </summary>
    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetActiveNodes_private")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern int MorphemeComponent_GetActiveNodes_private(IntPtr self, IntPtr nodeIds, int maxLength);

    /// <summary>
    /// Maps a message name to an id. SendMessage and SendScalingMessage take that id, and the
    /// managed SendMessage passes their one-byte bool result straight back.
    /// </summary>
    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetMessageId")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern int MorphemeComponent_GetMessageId(IntPtr self, string msgName);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_SendMessage")]
    [return: MarshalAs(UnmanagedType.I1)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern bool MorphemeComponent_SendMessage(IntPtr self, int msgId);

    /// <summary>
    /// Also takes a pointer to numberOfValues scale values, which must stay in place for the
    /// duration of the call.
    /// </summary>
    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_SendScalingMessage")]
    [return: MarshalAs(UnmanagedType.I1)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern bool MorphemeComponent_SendScalingMessage(IntPtr self, int msgId, IntPtr scaleValues, int numberOfValues);

    /// <summary>
    /// Typed control-parameter access is by node id, with a separate setter and getter for float,
    /// int, UInt32 and bool. The float pair uses the _private entry points, which SetFloat_private
    /// wraps.
    /// </summary>
    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_SetFloat_private")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_SetFloat_private(IntPtr self, int nodeId, float Value);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_SetInt")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_SetInt(IntPtr self, int nodeId, int Value);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_SetUInt")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_SetUInt(IntPtr self, int nodeId, UInt32 Value);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_SetBool")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_SetBool(IntPtr self, int nodeId, [MarshalAs(UnmanagedType.I1)] bool Value);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetFloat_private")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern float MorphemeComponent_GetFloat_private(IntPtr self, int nodeId);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetInt")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern int MorphemeComponent_GetInt(IntPtr self, int nodeId);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetUInt")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern UInt32 MorphemeComponent_GetUInt(IntPtr self, int nodeId);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetBool")]
    [return: MarshalAs(UnmanagedType.I1)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern bool MorphemeComponent_GetBool(IntPtr self, int nodeId);

    /// <summary>
    /// FillEventList gathers this update's events and returns their count. The per-index getters
    /// below take an index from 0 to count-1 and are read before ClearEventList runs.
    /// </summary>
    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_FillEventList")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern int MorphemeComponent_FillEventList(IntPtr self);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetEventTrackId")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern int MorphemeComponent_GetEventTrackId(IntPtr self, int index);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetEventNameId")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern int MorphemeComponent_GetEventNameId(IntPtr self, int index);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetEventValue")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern float MorphemeComponent_GetEventValue(IntPtr self, int index);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetEventBlendWeight")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern float MorphemeComponent_GetEventBlendWeight(IntPtr self, int index);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_IsEventDiscrete")]
    [return: MarshalAs(UnmanagedType.I1)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern bool MorphemeComponent_IsEventDiscrete(IntPtr self, int index);

    /// <summary>
    /// These two take an id, not a list index. UpdateEvents first turns index i into a track id and
    /// a name id, then turns each id into its text.
    /// </summary>
    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetEventTrackName")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern IntPtr MorphemeComponent_GetEventTrackName(IntPtr self, int id);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetEventName_private")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern IntPtr MorphemeComponent_GetEventName_private(IntPtr self, int id);

    /// <summary>
    /// Empties the list that FillEventList built; UpdateEvents calls it once its loop ends.
    /// </summary>
    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_ClearEventList")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_ClearEventList(IntPtr self);

    /// <summary>
    /// The count comes first, then the ids. The caller allocates count ints and passes their
    /// address along with that size, as UpdateBroadcastedMessages does.
    /// </summary>
    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetBroadcastedMessageCount")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern int MorphemeComponent_GetBroadcastedMessageCount(IntPtr self);

    [DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "MorphemeComponent_GetBroadcastedMessageIDs")]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static extern void MorphemeComponent_GetBroadcastedMessageIDs(IntPtr self, IntPtr messageIds, int size);

    /// <summary>
    /// Static, so a single value is shared by every instance.
    /// </summary>
    public static bool MorphemeUseMultithreading;

    /// <summary>
    /// An explicit static constructor, even one with no statements, keeps the type from being
    /// marked beforefieldinit. Static initialization then runs exactly at first use of the type.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    static MorphemeComponent()
    {
    }

    /// <summary>
    /// Nothing native is created here; the handle stays zero until OnCreate calls ConstructNative.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public MorphemeComponent()
    {
    }

    /// <summary>
    /// Returns the definition captured by RegisterMorpheme. It stays null until a call gets past
    /// that method's guard, and it keeps its value after UnregisterMorpheme.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    [TemplateIgnore(true)]
    public CharacterDef CharacterDef
    {
      get
      {
        return rCharacterDef;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private set
      {
      }
    }

    /// <summary>
    /// UnregisterMorpheme releases animations on this same definition, so it must be the one they
    /// were reserved on.
    /// </summary>
    private CharacterDef rCharacterDef;

    /// <summary>
    /// The FileName attribute gives this write-only property a file picker filtered to the .nmb
    /// pattern; the setter just stores the path.
    /// </summary>
    [FileName("Morpheme Network", "*.nmb")]
    public string MorphemeNetworkPath
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
        rMorphemeNetworkPath = value;
      }
    }

    /// <summary>
    /// GetBoneByName searches this array first and handles both a null array and null entries.
    /// </summary>
    private GameObject[] bones;
    private IBoneOverrideStatus[] boneOverridesStatus;

    /// <summary>
    /// These are wrappers of the kind UpdateBroadcastedMessages uses: built over a managed array,
    /// exposing its address through IntPtr, and released by Dispose.
    /// </summary>
    private PinnedPointer bonesPositionPinnedPointer;
    private PinnedPointer bonesRotationsPinnedPointer;
    private PinnedPointer bonesScalesPinnedPointer;

    private string rMorphemeNetworkPath;
    /// <summary>
    /// The rig name is used three times: to create the character, to reserve its animations and to
    /// release them. Changing MorphemeRigName while registered makes UnregisterMorpheme release
    /// under the new name rather than the one that was reserved.
    /// </summary>
    private string rMorphemeRigName;

    /// <summary>
    /// The Choice attribute on MorphemeRigName names this property through a string, which the
    /// compiler does not check, so renaming the property also means changing that string.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, string> MorphemeRigName_Values
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        return default(System.Collections.Generic.Dictionary<string, string>);
      }
    }

    [Choice("MorphemeRigName_Values")]
    public string MorphemeRigName
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
        rMorphemeRigName = value;
      }
    }

    /// <summary>
    /// When true, neither OnStart nor OnStartMorphemeUpdateEvent registers the character, and only
    /// an explicit RegisterMorpheme call does.
    /// </summary>
    private bool rManuallyRegisterMorpheme;

    public bool ManuallyRegisterMorpheme
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
        rManuallyRegisterMorpheme = value;
      }
    }

    private bool rLoadAllAnimationsOnCreate;

    public bool LoadAllAnimationsOnCreate
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
        rLoadAllAnimationsOnCreate = value;
      }
    }

    /// <summary>
    /// True only between a RegisterMorpheme that got through every step and the next
    /// UnregisterMorpheme. It gates OnPostUpdate and makes repeated calls to either registration
    /// method no-ops.
    /// </summary>
    private bool _isRegistered;

    /// <summary>
    /// The public setter changes only the flag. Setting it by hand neither registers with the
    /// system nor reserves animations, yet OnPostUpdate and UnregisterMorpheme act on it.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    [TemplateIgnore(true)]
    public bool IsRegistered
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
        this._isRegistered = value;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        return this._isRegistered;
      }
    }

    private GameObject rGameObjectToApplyControllerTransform;

    public GameObject GameObjectToApplyControllerTransform
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    private System.Collections.Generic.HashSet<string> activeDurationEvents;
    public System.Collections.Generic.IEnumerable<string> ActiveDurationEvents
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        return default(System.Collections.Generic.IEnumerable<string>);
      }
    }

    private ushort[] activeNodesArray;
    private PinnedPointer activeNodePinnedPointer;
    private System.Collections.Generic.HashSet<ushort> activeNodesSet;
    private int numberOfActiveNodes;

    private System.Collections.Generic.Dictionary<string, int[]> nodeIDsForTag;
    private System.Collections.Generic.Dictionary<int, string> eventTrackById;
    private System.Collections.Generic.Dictionary<int, string> eventNamesById;

    public int morphemeThreadIdx;

    /// <summary>
    /// Backing delegates for the explicit events below; those raised here are invoked through ?.,
    /// so raising one with no subscribers does nothing. onDiscreteEventHandler fires from
    /// UpdateEvents and messageBroadcastedHandler from UpdateBroadcastedMessages. The begin handler
    /// fires from OnPostUpdate, the end handler from PostUpdate, and morphemeRegisteredHandler from
    /// RegisterMorpheme.
    /// </summary>
    private System.EventHandler<MorphemeEventArgs> onDiscreteEventHandler;
    private System.EventHandler<MorphemeMessageBroadcastedEventArgs> messageBroadcastedHandler;
    private System.EventHandler morphemeUpdateBeginHandler;
    private System.EventHandler morphemeSetBoneTransformsFinishedHandler;
    private System.EventHandler morphemeUpdateEndHandler;
    private System.EventHandler morphemeRagdollIssueHandler;
    private System.EventHandler morphemeRegisteredHandler;

    /// <summary>
    /// Each discrete event produces one call with MorphemeEventArgs carrying TrackName and
    /// EventName. Calls arrive during PostUpdate, one per event, in list order.
    /// </summary>
    [Scriptable]
    public event System.EventHandler<MorphemeEventArgs> OnDiscreteEvent
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      add
      {
        onDiscreteEventHandler += value;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      remove
      {
        onDiscreteEventHandler -= value;
      }
    }

    /// <summary>
    /// One call is made per broadcast id, in the order the native side wrote them; an id that
    /// appears twice is raised twice.
    /// </summary>
    public event System.EventHandler<MorphemeMessageBroadcastedEventArgs> MessageBroadcastedEvent
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      add
      {
        messageBroadcastedHandler += value;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      remove
      {
        messageBroadcastedHandler -= value;
      }
    }

    private event System.EventHandler morphemeUpdateBeginEvent
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      add
      {
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      remove
      {
      }
    }

    /// <summary>
    /// Raised in OnPostUpdate only while registered and just before UpdateNetwork, so its handlers
    /// run before the network advances for this frame.
    /// </summary>
    public event System.EventHandler MorphemeUpdateBeginEvent
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      add
      {
        morphemeUpdateBeginHandler += value;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      remove
      {
        morphemeUpdateBeginHandler -= value;
      }
    }

    public event System.EventHandler MorphemeSetBoneTransformsFinishedEvent
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      add
      {
        morphemeSetBoneTransformsFinishedHandler += value;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      remove
      {
        morphemeSetBoneTransformsFinishedHandler -= value;
      }
    }

    /// <summary>
    /// Raised by PostUpdate after every discrete event and broadcast message of the update has been
    /// delivered.
    /// </summary>
    public event System.EventHandler MorphemeUpdateEndEvent
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      add
      {
        morphemeUpdateEndHandler += value;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      remove
      {
        morphemeUpdateEndHandler -= value;
      }
    }

    public event System.EventHandler MorphemeRagdollIssueEvent
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      add
      {
        morphemeRagdollIssueHandler += value;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      remove
      {
        morphemeRagdollIssueHandler -= value;
      }
    }

    /// <summary>
    /// Raised at the end of a successful RegisterMorpheme; a character that is unregistered and
    /// registered again raises it again.
    /// </summary>
    public event System.EventHandler MorphemeRegisteredEvent
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      add
      {
        morphemeRegisteredHandler += value;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      remove
      {
        morphemeRegisteredHandler -= value;
      }
    }

    /// <summary>
    /// If the world has no MorphemeSystemComponent, the method returns before constructing
    /// anything. self stays zero, nothing is subscribed, and later RegisterMorpheme calls stop at
    /// their null check.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected override void OnCreate()
    {
      // The character lives in the world's morpheme system.
      morphemeSystem = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OfType<MorphemeSystemComponent>(World.Components));
      if (morphemeSystem == null)
        return;
      // The handle is created before the subscription, so OnStartMorphemeUpdateEvent never reaches
      // RegisterMorpheme while self is still zero.
      ConstructNative(((INativeReference)morphemeSystem).Self);
      // This handler lets registration succeed later when the system had no CharacterDef at
      // OnStart; OnDestroy removes it again.
      morphemeSystem.StartMorphemeUpdateEvent += OnStartMorphemeUpdateEvent;
    }

    /// <summary>
    /// Teardown reverses setup. It unsubscribes so no new registration can start, unregisters while
    /// the native object still exists, and then releases the handle. After an early exit in
    /// OnCreate, each of these steps finds nothing to do.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected override void OnDestroy()
    {
      if (morphemeSystem != null)
        morphemeSystem.StartMorphemeUpdateEvent -= OnStartMorphemeUpdateEvent;
      // This runs before CloseHandle, so the system and the character definition drop this
      // component while self is still valid.
      UnregisterMorpheme();
      CloseHandle();
    }

    /// <summary>
    /// Registers at start unless registration is manual. If the system's CharacterDef is still
    /// null, the call returns and OnStartMorphemeUpdateEvent tries again at each update start.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnStart()
    {
      if (!rManuallyRegisterMorpheme)
        RegisterMorpheme();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnStop()
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnUpdatePreThreaded()
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnUpdateThreadedNotSafe()
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnUpdatePostThreaded()
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnUpdatePostThreadedNotSafe()
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void OnPostUpdateThread()
    {
    }

    /// <summary>
    /// The per-frame order while registered is the begin event, the network advance by the frame
    /// time, then PostUpdate's event delivery and end event. When not registered, nothing is raised
    /// and no native call is made.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnPostUpdate()
    {
      if (!_isRegistered)
        return;
      morphemeUpdateBeginHandler?.Invoke(this, System.EventArgs.Empty);
      // World.DeltaTime.Seconds is passed as a float number of seconds, for example 0.02 at 50
      // frames per second.
      UpdateNetwork(World.DeltaTime.Seconds);
      PostUpdate();
    }

    /// <summary>
    /// Public so it can be called apart from OnPostUpdate. It has no _isRegistered check of its
    /// own, so a direct caller must make sure the native character exists.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void PostUpdate()
    {
      // Discrete events are delivered before broadcast messages, and both come before the end
      // event.
      UpdateEvents();
      UpdateBroadcastedMessages();
      morphemeUpdateEndHandler?.Invoke(this, System.EventArgs.Empty);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void SetBoneTransforms()
    {
    }

    /// <summary>
    /// Reads the event list once per update. FillEventList returns the count, each discrete entry
    /// becomes one OnDiscreteEvent call, and then the list is cleared. For a count of 3 where only
    /// entries 0 and 2 are discrete, subscribers get two calls in that order before the list is
    /// emptied.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void UpdateEvents()
    {
      // Each discrete event of the update is raised with its track and event names.
      int count = MorphemeComponent_FillEventList(self);
      for (int i = 0; i < count; i++)
      {
        // Non-discrete entries are skipped without raising anything.
        if (!MorphemeComponent_IsEventDiscrete(self, i))
          continue;
        // Each name takes two lookups: the index gives a track id and a name id, and each id gives
        // a native string that is copied as ANSI text into a new managed string.
        var args = new MorphemeEventArgs
        {
          TrackName = Marshal.PtrToStringAnsi(MorphemeComponent_GetEventTrackName(self, MorphemeComponent_GetEventTrackId(self, i))),
          EventName = Marshal.PtrToStringAnsi(MorphemeComponent_GetEventName_private(self, MorphemeComponent_GetEventNameId(self, i)))
        };
        // A handler that throws leaves the loop here, before ClearEventList runs.
        onDiscreteEventHandler?.Invoke(this, args);
      }
      // Clearing after the loop leaves the list empty for the next FillEventList.
      ClearEventList();
    }

    /// <summary>
    /// Turns this update's broadcast message ids into MessageBroadcastedEvent calls, one call per
    /// id.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void UpdateBroadcastedMessages()
    {
      // Each message the network broadcast in the update is raised with its id.
      int count = MorphemeComponent_GetBroadcastedMessageCount(self);
      // With no messages it returns at once, skipping both the allocation and the native copy.
      if (count == 0)
        return;
      // The array is sized exactly to count, and count is passed again so the native side writes
      // at most that many ints. With a count of 2, the array holds two ids and two events follow.
      var ids = new int[count];
      // The wrapper fixes the array's address only for the copy; the loop below reads the managed
      // array after the wrapper is released.
      using (var pinned = new PinnedPointer(ids))
        GetBroadcastedMessageIDs(pinned.IntPtr, count);
      // Handlers see the ids in array order, and an exception from one handler stops the remaining
      // calls.
      foreach (int id in ids)
        messageBroadcastedHandler?.Invoke(this, new MorphemeMessageBroadcastedEventArgs { MessageID = id });
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnActivate()
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void OnDeactivate()
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected void Load()
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void UpdateActiveNodes()
    {
    }

    /// <summary>
    /// Found once in OnCreate and null when the world has none. It is used for registration,
    /// unregistration and the update-start subscription.
    /// </summary>
    private MorphemeSystemComponent morphemeSystem;
    private bool wasInRagdoll;

    /// <summary>
    /// The steps run in order: guard, capture the definition, create the native character at the
    /// object's current world pose, reserve animations for the rig, add the component to the
    /// system, set the flag, and raise the registered event. If creation fails, the method returns
    /// with rCharacterDef already set but the flag still false, so a later call can retry.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void RegisterMorpheme()
    {
      // The character is made in its rig, where its object stands.
      if (_isRegistered || morphemeSystem == null || morphemeSystem.CharacterDef == null)
        return;
      // The definition is captured before the create call so the same one is later used for
      // release.
      rCharacterDef = morphemeSystem.CharacterDef;
      // The pose is read once here; moving the object afterwards does not change this creation
      // pose.
      Vector3 p = GameObject.WorldPosition;
      Quaternion q = GameObject.WorldRotation;
      // The scale is fixed at 1.0 for every character created here.
      if (!MorphemeComponent_CreateMorphemeCharacter_private(self, ((INativeReference)rCharacterDef).Self, rMorphemeRigName, p.X, p.Y, p.Z, q.X, q.Y, q.Z, q.W, 1.0f))
        return;
      // Animations are reserved only after creation succeeds, so a failed create leaves nothing to
      // release.
      rCharacterDef.ReserveAnimationsForRigName(rMorphemeRigName);
      morphemeSystem.RegisterMorpheme(this);
      // The flag is set only after both the reservation and the system registration, so
      // UnregisterMorpheme never undoes steps that did not happen.
      IsRegistered = true;
      morphemeRegisteredHandler?.Invoke(this, System.EventArgs.Empty);
    }

    /// <summary>
    /// Undoes registration in reverse: it removes the component from the system, releases the rig's
    /// animations on the captured definition, then clears the flag. It makes no native call, so the
    /// native object survives until CloseHandle.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UnregisterMorpheme()
    {
      if (!_isRegistered)
        return;
      // Relies on morphemeSystem being set, which RegisterMorpheme's guard ensures before it sets
      // the flag.
      morphemeSystem.UnregisterMorpheme(this);
      // Uses the current rig name, which matches the reserved one only if MorphemeRigName was left
      // unchanged.
      rCharacterDef.ReleaseAnimationsForRigName(rMorphemeRigName);
      IsRegistered = false;
    }

    /// <summary>
    /// The system raises this at each update start. It retries registration until it succeeds,
    /// after which the flag test here skips the call altogether.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void OnStartMorphemeUpdateEvent(object sender, System.EventArgs e)
    {
      // Both conditions matter: a registered component needs nothing, and a manual one waits for
      // an explicit RegisterMorpheme call.
      if (!_isRegistered && !rManuallyRegisterMorpheme)
        RegisterMorpheme();
    }

    public Ixtarex.Engine.Vector3 WorldPhysicControllerPos
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    public Ixtarex.Engine.Quaternion WorldPhysicControllerQuat
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    public Ixtarex.Engine.Vector3 WorldVisualPos
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    public Ixtarex.Engine.Quaternion WorldVisualQuat
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    /// <summary>
    /// Asks the network for the animation of index animIndex: the request is the message of
    /// that id, which the network broadcasts once it has taken it.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool SetCurrentAnimation(int animIndex)
    {
      // animIndex goes to the same native call as SendMessage, as a message id, so this is
      // equivalent to SendMessage(animIndex).
      return MorphemeComponent_SendMessage(self, animIndex);
    }

    /// <summary>
    /// The id that the loaded network gives the message named msgName; SendMessage takes it.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public int GetMessageId(string msgName)
    {
      // Each call marshals the name again, so code that sends the same message often can keep the
      // returned id.
      return MorphemeComponent_GetMessageId(self, msgName);
    }

    /// <summary>
    /// Sends the message of id msgId (from GetMessageId) to the network.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool SendMessage(int msgId)
    {
      // Returns the native one-byte bool unchanged.
      return MorphemeComponent_SendMessage(self, msgId);
    }

    /// <summary>
    /// The id of the control parameter or node named nodeName; SetFloat and SetVector3 take it.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public int GetNodeIDFromNodeName(string nodeName)
    {
      // The same id also serves SetInt, SetUInt, SetBool and the serialization descriptions, which
      // all take a nodeId.
      return MorphemeComponent_GetNodeIDFromNodeName(self, nodeName);
    }

    /// <summary>
    /// idx is a node id from GetNodeIDFromNodeName; the value passes through SetFloat_private to
    /// the native setter.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetFloat(int idx, float f)
    {
      SetFloat_private(idx, f);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetVector3(int idx, Ixtarex.Engine.Vector3 v)
    {
    }

    /// <summary>
    /// An explicit implementation, reachable only through the interface, in the same way that
    /// OnCreate and RegisterMorpheme read the system's and the definition's handles. It is zero
    /// before OnCreate and after CloseHandle.
    /// </summary>
    [TemplateIgnore(true)]
    IntPtr INativeReference.Self
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        return self;
      }
    }

    protected event Action Disposing
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      add
      {
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      remove
      {
      }
    }

    /// <summary>
    /// Invoked by CloseHandle while self is still valid and before any Destruct.
    /// </summary>
    private Action disposingHandler;
    /// <summary>
    /// The native handle passed as the first argument of every native call; zero means there is
    /// none.
    /// </summary>
    [TemplateIgnore(true)]
    private IntPtr self;
    /// <summary>
    /// When false, CloseHandle only forgets the handle and does not destroy it.
    /// </summary>
    private bool autoDestroy;
    private bool disposed;

    /// <summary>
    /// Overwrites self without closing a previous handle, so it belongs only where self is zero, as
    /// in ConstructNative.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected void InitSelf(IntPtr _self, bool autoDestroy = true)
    {
      self = _self;
      this.autoDestroy = autoDestroy;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void CloseHandle()
    {
      // A zero handle makes a second call, or a call after an early exit in OnCreate, a no-op.
      if (self == IntPtr.Zero)
        return;
      // Subscribers run before destruction, so they can still use the handle.
      disposingHandler?.Invoke();
      if (autoDestroy)
        MorphemeComponent_Destruct(self);
      // Zeroing the handle last keeps Destruct from running twice for the same handle.
      self = IntPtr.Zero;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    void IDisposable.Dispose()
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Dispose()
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected virtual void Dispose2(bool disposing)
    {
    }

    /// <summary>
    /// Virtual so a derived class can create its native object differently. This version constructs
    /// it against the system pointer and takes ownership through InitSelf's default autoDestroy of
    /// true.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected virtual void ConstructNative(IntPtr morphemeSystem)
    {
      InitSelf(MorphemeComponent_Construct(morphemeSystem));
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetActive([MarshalAs(UnmanagedType.I1)] bool active)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void Terminate()
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetMorphemeThreadId(int idx)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UpdateNetworkPreCharacterControllerThreaded(float deltaTime)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UpdateNetworkCharacterControllerNotSafe(float deltaTime)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UpdateNetworkPostCharacterControllerThreaded(float deltaTime)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UpdateNetworkFinishNotSafe(float deltaTime)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UpdateNetwork(float deltaTime)
    {
      MorphemeComponent_UpdateNetwork(self, deltaTime);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void PostUpdateNetwork()
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected void GetLocalBonePos_private(int id, IntPtr pos)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected void GetLocalBoneScale_private(int id, IntPtr scale)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected void GetLocalBoneQuat_private(int id, IntPtr q)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected void GetLocalBonesPos_private(int bonesCount, IntPtr pos)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected void GetLocalBonesScale_private(int bonesCount, IntPtr scale)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected void GetLocalBonesQuat_private(int bonesCount, IntPtr q)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected void GetWorldPhysicControllerPos_private(IntPtr pos)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected void GetWorldPhysicControllerQuat_private(IntPtr q)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected void SetWorldPhysicControllerQuat_private(IntPtr quat)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected void SetWorldPhysicControllerPos_private(IntPtr pos)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected void GetWorldVisualPos_private(IntPtr pos)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected void SetWorldVisualPos_private(IntPtr pos)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected void GetWorldVisualQuat_private(IntPtr q)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected void SetWorldVisualQuat_private(IntPtr quat)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected void SetVector3_private(int nodeId, IntPtr Value)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected void GetVector3_private(int nodeId, IntPtr pos)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void UpdateBonesTransforms(IntPtr worldTransforms)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void InitNetworkSerialization()
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void InitNetworkSerializationPacket()
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetAllControlParamSerialization([MarshalAs(UnmanagedType.I1)] bool serialize)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetControlParamSerializationDesc(int nodeId, [MarshalAs(UnmanagedType.I1)] bool serialize, [MarshalAs(UnmanagedType.I1)] bool quantiseFloat, float quantiseFactor, float quantiseOffset, int bitsOfPrecision)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetControlParamSerializationDescWithRange(int nodeId, [MarshalAs(UnmanagedType.I1)] bool serialize, [MarshalAs(UnmanagedType.I1)] bool quantiseFloat, float minValue, float maxValue, int bitsOfPrecision)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetSerializeMessageID(int messageId, [MarshalAs(UnmanagedType.I1)] bool serialize)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetNetworkSyncPacket(IntPtr data)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ClearAllNetworkSerializationMessage()
    {
    }

    /// <summary>
    /// Forwards straight to the native setter with the current self and no checks.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    protected void SetFloat_private(int nodeId, float Value)
    {
      MorphemeComponent_SetFloat_private(self, nodeId, Value);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetInt(int nodeId, int Value)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetUInt(int nodeId, UInt32 Value)
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void SetBool(int nodeId, [MarshalAs(UnmanagedType.I1)] bool Value)
    {
    }

    /// <summary>
    /// UpdateEvents calls this after delivering its events.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void ClearEventList()
    {
      MorphemeComponent_ClearEventList(self);
    }

    /// <summary>
    /// messageIds must address room for size ints; UpdateBroadcastedMessages sizes it from
    /// GetBroadcastedMessageCount.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public void GetBroadcastedMessageIDs(IntPtr messageIds, int size)
    {
      MorphemeComponent_GetBroadcastedMessageIDs(self, messageIds, size);
    }

    public bool IsNetworkSerializationEnabled
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        return default(bool);
      }
    }

    [TemplateIgnore(true)]
    public bool ControllerGravityEnabled
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    [TemplateIgnore(true)]
    public bool UpdateBoneTransforms
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    [TemplateIgnore(true)]
    public bool UpdateTrajectory
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    /// <summary>
    /// The scene object of the skeleton's bone of that name: one of the bones when they are bound,
    /// else the first object of that name under the animated object; null when there is none.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public GameObject GetBoneByName(string name)
    {
      // The bound bones are searched first, in array order, so a bound bone wins over an object
      // with the same name elsewhere in the hierarchy.
      if (bones != null)
      {
        foreach (GameObject bone in bones)
        {
          // Names are compared with ==, which is an exact, case-sensitive match.
          if (bone != null && bone.Name == name)
            return bone;
        }
      }
      // Falls back to searching the hierarchy below this component's object; the object itself is
      // not tested.
      return FindBelow(GameObject, name);
    }

    /// <summary>
    /// Searches depth-first in child order: each child is tested, then its whole subtree, before
    /// the next sibling. With children A (holding X) and X, the X under A is returned.
    /// </summary>
    private static GameObject FindBelow(GameObject parent, string name)
    {
      foreach (GameObject child in parent.Children)
      {
        if (child.Name == name)
          return child;
        // The recursion goes as deep as the hierarchy below parent.
        GameObject found = FindBelow(child, name);
        if (found != null)
          return found;
      }
      // Returns null when no descendant matches, including when parent has no children.
      return null;
    }

    public int BoneCount
    {
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      get
      {
        return default(int);
      }
    }
  }
}
