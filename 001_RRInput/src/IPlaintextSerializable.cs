using UnityEngine;

/// <summary>
/// Saved data written as plain text (XML) by SavedDataManager, which calls OnBeforeSerialize before writing it and
/// OnAfterDeserialize after reading it, as the engine does for the objects it serializes.
/// </summary>
public interface IPlaintextSerializable : ISerializationCallbackReceiver
{
}
