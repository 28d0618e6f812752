/*
 * Runs a short piggy bank collect sequence when the view appears: it shows the indicator, plays
 * the icon's collect clip, waits for track 0 to clear, hides the indicator and closes the view.
 * The icon is fetched in ViewLoad, so ShowPiggy relies on that having run first. The sequence runs
 * on a manual fiber advanced only from Update and terminated when the view disappears.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Fibers;

public class PiggyBankCollectorView : UIView
{
    [SerializeField]
    [InstantiatorRequires(typeof(PiggyBankIconController))]
    private Instantiator iconInstantiator;
    [SerializeField]
    private Transform indicator;
    private PiggyBankIconController piggyBankIcon;
    /// <summary>
    /// Manual bucket: ShowCr moves forward only through the Step call in Update.
    /// </summary>
    private readonly Fiber showFiber = new Fiber(FiberBucket.Manual);

    private void Update()
    {
        showFiber.Step ();
    }

    protected override void ViewLoad(object[] parameters)
    {
        base.ViewLoad(parameters);
        
        piggyBankIcon = iconInstantiator.GetInstance<PiggyBankIconController>();
    }

    protected override void ViewDidAppear()
    {
        base.ViewDidAppear();
        
        ShowPiggy();
    }

    protected override void ViewDidDisappear()
    {
        base.ViewDidDisappear();
        
        showFiber.Terminate ();
    }

    public void ShowPiggy()
    {
        showFiber.Start(ShowCr());
    }

    private IEnumerator ShowCr()
    {
        indicator.gameObject.SetActive(true);
        
        piggyBankIcon.PlayCollectAnimation();

        // Yields until the icon's track 0 has no current entry or the skeleton has no animation
        // state.
        yield return piggyBankIcon.WaitUntilAnimationIsFinished();

        indicator.gameObject.SetActive(false);
        
        Close(0);
    }
}
