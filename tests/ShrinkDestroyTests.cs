/*
 * Checks that ShrinkDestroy with a factor of 0.9 removes its object on the 32nd step, and that a
 * factor of 1 does not within those steps.
 */
using UnityEngine;
using VoidPaid.Classes;
using Xunit;

public class ShrinkDestroyTests
{
    [Fact]
    public void ShrinksAwayAfter32StepsAtPointNineAndNeverAtOne()
    {
        GameObject shrinking = new GameObject();
        shrinking.AddComponent<ShrinkDestroy>().shrinkAmount = 0.9f;
        GameObject steady = new GameObject();
        steady.AddComponent<ShrinkDestroy>().shrinkAmount = 1f;
        for (int i = 0; i < 31; i++)
        {
            Engine.Step();
        }
        Assert.True(shrinking != null);
        Engine.Step();
        Assert.True(shrinking == null);
        Assert.True(steady != null);
        // The steady object is destroyed by hand so that it stops running in later tests.
        Object.Destroy(steady);
    }
}
