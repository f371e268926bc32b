/*
 * Forwards trigger enters and exits of colliders that carry an IInterractable component to
 * callbacks registered through Init. Other colliders are ignored.
 */
using UnityEngine;
using System;

public class InterractableSercher : MonoBehaviour
{

    public event Action<IInterractable> OnObjectEnter;

    /// <summary>
    /// Adds rather than replaces, so calling Init twice makes each callback fire twice.
    /// </summary>
    public void Init(Action<IInterractable> OnEnter, Action<IInterractable> OnExit)
    {
        OnObjectEnter += OnEnter;
        OnObjectExit += OnExit;
    }

    protected virtual void OnTriggerEnter(Collider trigger)
    {
        IInterractable interractable = trigger.GetComponent<IInterractable>();
        if (interractable != null && OnObjectEnter != null) OnObjectEnter(interractable);
    }

    protected virtual void OnTriggerExit(Collider trigger)
    {
        IInterractable interractable = trigger.GetComponent<IInterractable>();
        if (interractable != null && OnObjectExit != null) OnObjectExit(interractable);
    }

    public event Action<IInterractable> OnObjectExit;
}
