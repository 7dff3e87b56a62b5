using UnityEngine;

/// <summary>
/// Holds the coroutines that Delayer starts; it has no behaviour of its own.
/// </summary>
public class NestedDelayer : MonoBehaviour
{
}
