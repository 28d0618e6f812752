using System;
using UnityEngine;

/// <summary>
/// A view that is shown with parameters and closes with a result for whoever showed it.
/// </summary>
public class UIView : MonoBehaviour
{
    private Action<object> closed;

    /// <summary>
    /// Shows the view: ViewLoad with the parameters, then ViewDidAppear. closed gets the result
    /// that the view closes with.
    /// </summary>
    public void Show(Action<object> closed, params object[] parameters)
    {
        this.closed = closed;
        gameObject.SetActive(true);
        ViewLoad(parameters);
        ViewDidAppear();
    }

    public void Close(object result)
    {
        ViewDidDisappear();
        gameObject.SetActive(false);
        if (closed != null)
        {
            closed(result);
        }
    }

    protected virtual void ViewLoad(object[] parameters)
    {
    }

    protected virtual void ViewDidAppear()
    {
    }

    protected virtual void ViewDidDisappear()
    {
    }
}
