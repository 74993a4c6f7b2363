using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The tests share the engine's scene and the working directory.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the start's scene with its own commands; each test builds the scene afresh.
/// </summary>
public class SceneTests
{
    static readonly Color white = new Color(1, 1, 1, 1);
    readonly CameraController camController;

    public SceneTests()
    {
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        Program.Build();
        camController = Program.camController;
    }

    void AssertInView(int tower)
    {
        Assert.Equal(tower, camController.curCamTarget);
        Assert.Equal(camController.towerPositions[tower - 1].position, camController.camTarget.transform.position);
    }

    [Fact]
    public void KeysAndButtonsChooseTheTowerInView()
    {
        Program.Run("press 3");
        AssertInView(3);
        Program.Run("right");
        AssertInView(1);
        Program.Run("left");
        AssertInView(3);
        Program.Run("left");
        AssertInView(2);
        Program.Run("press 1");
        AssertInView(1);
        camController.SetCamTarget(4);
        AssertInView(2);
    }

    [Fact]
    public void CameraTurnsOnlyWhileTheLeftButtonIsHeld()
    {
        Program.Run("up 0");
        Assert.False(camController.isCameraRotationEnabled);
        Assert.Equal((0f, 0f), (camController.cam.m_XAxis.m_MaxSpeed, camController.cam.m_YAxis.m_MaxSpeed));
        Program.Run("down 0");
        Assert.True(camController.isCameraRotationEnabled);
        Assert.Equal((300f, 2f), (camController.cam.m_XAxis.m_MaxSpeed, camController.cam.m_YAxis.m_MaxSpeed));
    }

    [Fact]
    public void SpaceSwitchesEveryTowerBetweenKinematicAndFalling()
    {
        Rigidbody[] blocks = camController.towers.SelectMany(tower => tower.blocks).ToArray();
        Program.Run("press space");
        Assert.All(blocks, rb => Assert.False(rb.isKinematic));
        Program.Run("press space");
        Assert.All(blocks, rb => Assert.True(rb.isKinematic));
    }

    [Fact]
    public void TestButtonHighlightsOnlyWhileTheCameraMayNotRotate()
    {
        Program.Run("hover TestButton");
        Assert.Equal(white, Program.testButton.color);
        Program.Run("hover");
        Program.Run("up 0");
        Program.Run("hover TestButton");
        Assert.Equal(new Color(1, 1, 0, 1), Program.testButton.color);
        Program.Run("hover");
        Assert.Equal(white, Program.testButton.color);
    }
}
