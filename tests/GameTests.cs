using UnityEngine;
using Xunit;

public class GameTests
{
    [Fact]
    public void RotateObjectTurnsWithTheAxesAndIsUndoneForANewPiece()
    {
        Host.scenes[1] = () => new GameObject("brokenArmourHolder").AddComponent<RotateObject>();
        Host.LoadScene(1);
        RotateObject rotator = GameObject.Find("brokenArmourHolder").GetComponent<RotateObject>();
        Host.axes["Horizontal"] = 1;
        for (int i = 0; i < 30; i++)
        {
            Host.Frame();
        }
        Host.axes.Clear();
        Assert.Equal(315f, rotator.transform.localEulerAngles.y, 1f);
        rotator.SetRotationsToZero();
        Assert.Equal(0f, rotator.transform.localEulerAngles.y, 0.01f);
    }
}
