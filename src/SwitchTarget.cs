using UnityEngine;

/// <summary>
/// Shows model1 while not activated and model2 while activated.
/// </summary>
public class SwitchTarget : SwitchListener
{
    public GameObject model1;
    public GameObject model2;

    void Start()
    {
        base.Start();
        // Called at start so the models match the initial state even when no Trigger happens.
        ChangeModel();
    }

    /**
        Invoked when the target is triggered
    */
    public void ChangeModel()
    {
        if(this.model1 != null)
            this.model1.SetActive(!this.activated);

        if (this.model2 != null)
            this.model2.SetActive(this.activated);
    }

    /// <summary>
    /// Trigger runs only on activation, so Update swaps the models back when switches turn off
    /// again.
    /// </summary>
    public override void Trigger()
    {
        this.ChangeModel();
    }

    public override void Update()
    {
        base.Update();
        this.ChangeModel();
    }
}
