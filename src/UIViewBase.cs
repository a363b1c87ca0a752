/*
 * Base view that tells the game it opened on Start and closed when disabled, passing -1 both
 * times; subclasses can override either hook.
 */
using UnityEngine;

public abstract class UIViewBase : MonoBehaviour
{
    /// <summary>
    /// A subclass overriding Start must call base.Start for the open call to happen.
    /// </summary>
    protected virtual void Start()
    {
        OpenUIView();
    }

    protected virtual void OnDisable()
    {
        CloseUIView();
    }

    public virtual void OpenUIView()
    {
        Game.getGame().OpenUIView(-1);
    }

    public virtual void CloseUIView()
    {
        Game.getGame().CloseUIView(-1);
    }
}
