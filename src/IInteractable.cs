/*
 * Something the player can interact with, plus a transform that marks its anchor point.
 */
using UnityEngine;

public interface IInteractable
{
    Transform Pivot { get; }
    void Interact(GameObject interactor);
}
