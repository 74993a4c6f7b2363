/*
 * Checks the scene that Program builds by sending it the same commands a console user types and
 * then reading the scripts' fields. The constructor runs before every test, so each test starts
 * from a fresh Build with the first frame already run. Load swaps in a scene holding only a
 * GameManagerScript2 that reads a temporary SampleData.txt. Fields compares standards by field
 * name. Tests cannot run in parallel, because the engine's scene, Input and the current directory
 * are static and shared.
 */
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
    /// <summary>
    /// Matches the default colour Build gives the test button.
    /// </summary>
    static readonly Color white = new Color(1, 1, 1, 1);
    readonly CameraController camController;

    public SceneTests()
    {
        // Sets the working directory back to the build output before every Build, which undoes any
        // folder a Load test switched to, so that the relative sample file path resolves there.
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        Program.Build();
        camController = Program.camController;
    }

    void AssertInView(int tower)
    {
        // Tower numbers are 1-based, hence the index tower - 1.
        Assert.Equal(tower, camController.curCamTarget);
        Assert.Equal(camController.towerPositions[tower - 1].position, camController.camTarget.transform.position);
    }

    [Fact]
    public void KeysAndButtonsChooseTheTowerInView()
    {
        Program.Run("press 3");
        AssertInView(3);
        // From tower 3, right is expected to wrap to tower 1, and from tower 1, left wraps to
        // tower 3.
        Program.Run("right");
        AssertInView(1);
        Program.Run("left");
        AssertInView(3);
        Program.Run("left");
        AssertInView(2);
        Program.Run("press 1");
        AssertInView(1);
        // An out-of-range number is expected to leave tower 2 in view, the previous target.
        camController.SetCamTarget(4);
        AssertInView(2);
    }

    [Fact]
    public void CameraTurnsOnlyWhileTheLeftButtonIsHeld()
    {
        // Releasing first shows both speeds at zero, then pressing shows the 300 and 2 from Build
        // restored.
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
        // Collected once, before the presses.
        Rigidbody[] blocks = camController.towers.SelectMany(tower => tower.blocks).ToArray();
        Program.Run("press space");
        Assert.All(blocks, rb => Assert.False(rb.isKinematic));
        Program.Run("press space");
        Assert.All(blocks, rb => Assert.True(rb.isKinematic));
    }

    [Fact]
    public void TestButtonHighlightsOnlyWhileTheCameraMayNotRotate()
    {
        Program.Run("down 0");
        Program.Run("hover TestButton");
        Assert.Equal(white, Program.testButton.color);
        // Moving the pointer off between hovers is needed, because Engine.Frame only sends
        // OnMouseEnter when the hovered object changes.
        Program.Run("hover");
        Program.Run("up 0");
        Program.Run("hover TestButton");
        Assert.Equal(new Color(1, 1, 0, 1), Program.testButton.color);
        Program.Run("hover");
        Assert.Equal(white, Program.testButton.color);
    }

    [Fact]
    public void EachTowerHoldsItsGradesStandardsInFileOrder()
    {
        GameManagerScript2 gameManager = UnityEngine.Object.FindObjectOfType<GameManagerScript2>();
        foreach (TowerController tower in camController.towers)
        {
            // Grade strings read "6th Grade" and so on. Each grade is expected to have three
            // records, equal field by field and in order to its three blocks.
            object[][] standards = gameManager.DataList.Where(data => data.grade == tower.grade + "th Grade").Select(Fields).ToArray();
            Assert.Equal(3, standards.Length);
            Assert.Equal(standards, tower.blocks.Select(rb => Fields(rb.GetComponent<BlockScript>())));
        }
    }

    [Fact]
    public void MaterialFollowsMasteryAfterHalfASecond()
    {
        // Grade 6 has masteries 0, 1 and 2 in the sample file.
        BlockScript[] blocks = camController.towers[0].blocks.Select(rb => rb.GetComponent<BlockScript>()).ToArray();
        // 16 frames.
        Program.Run("wait 0.5");
        Assert.Equal(new[] { "Glass", "Wood", "Stone" }, blocks.Select(block => block.meshRenderer.material.name));
        // A mastery above 2 is expected to keep the Stone material.
        blocks[2].mastery = 3;
        blocks[2].UpdateVisuals();
        Assert.Equal("Stone", blocks[2].meshRenderer.material.name);
    }

    [Fact]
    public void HoveredBlockHighlightsOnlyWhileTheCameraMayNotRotate()
    {
        MeshRenderer renderer = GameObject.Find("6-2").GetComponent<MeshRenderer>();
        Program.Run("wait 0.5");
        Program.Run("down 0");
        Program.Run("hover 6-2");
        Assert.Equal("Wood", renderer.material.name);
        Program.Run("hover");
        Program.Run("up 0");
        Program.Run("hover 6-2");
        Assert.Equal("Hover", renderer.material.name);
        Program.Run("hover");
        Assert.Equal("Wood", renderer.material.name);
    }

    [Fact]
    public void RightClickShowsTheHoveredBlocksDetailsAndTheNextHidesThem()
    {
        // With nothing hovered, a right click leaves the panel hidden.
        Program.Run("down 1");
        Assert.False(Program.detailPanel.activeSelf);
        Program.Run("hover 7-3");
        Program.Run("down 1");
        // The panel stays shown after the pointer leaves.
        Program.Run("hover");
        Assert.True(Program.detailPanel.activeSelf);
        Assert.Equal(new[] { "Solve problems involving angle measure, area, surface area, and volume", "Math", "7.G.B.4" },
            Program.texts.Select(text => text.text));
        Program.Run("down 1");
        Assert.False(Program.detailPanel.activeSelf);
        // A block earlier in the frame opens the panel that another block showed.
        Program.Run("hover 7-3");
        Program.Run("down 1");
        Program.Run("hover 6-1");
        Program.Run("down 1");
        Assert.True(Program.detailPanel.activeSelf);
        Assert.Equal("6.RP.A.1", Program.texts[2].text);
    }

    [Fact]
    public void TestMyStackRemovesGlassThenLetsTheRestFallOncePerTower()
    {
        // Grade 7 has masteries 2, 0 and 1 in the sample file.
        Rigidbody[] blocks = camController.towers[1].blocks;
        // Brings the grade 7 tower into view before the test command.
        Program.Run("press 2");
        Program.Run("test");
        // The test command's own frame plus 29 frames. The glass block, mastery 0, is gone by now,
        // and the other two are still kinematic.
        Program.Run("wait 0.9");
        Assert.Equal(new[] { "kinematic", "removed", "kinematic" }, blocks.Select(Program.State));
        // 0.1 s adds 3 more frames, after which the remaining blocks fall. The other towers stay
        // untouched.
        Program.Run("wait 0.1");
        Assert.Equal(new[] { "falling", "removed", "falling" }, blocks.Select(Program.State));
        Assert.All(camController.towers[0].blocks.Concat(camController.towers[2].blocks),
            rb => Assert.Equal("kinematic", Program.State(rb)));
        // The first block is now glass, yet a second test on the same tower is expected not to
        // remove it.
        blocks[0].GetComponent<BlockScript>().mastery = 0;
        Program.Run("test");
        Assert.Equal("falling", Program.State(blocks[0]));
    }

    [Fact]
    public void LoadsEachRecordClosedByItsDescription()
    {
        // Keys and values are split at a colon. The tests expect a line with no colon and an
        // unknown key such as colour to change nothing. A record counts only once its
        // standarddescription line is read, so the unfinished third record is dropped, and each
        // record lands in the list for its grade.
        GameManagerScript2 gameManager = Load("id:1", "subject:Math", "grade:6th Grade", "mastery:2", "domainid:6.RP",
            "standarddescription", "colour:blue", "domain:Ratios", "cluster:Ratio reasoning", "standardid:6.RP.A.1",
            "standarddescription:Understand ratios.", "id:2", "subject:Science", "grade:8th Grade", "mastery:1",
            "domainid:8.F", "domain:Functions", "cluster:Define functions", "standardid:8.F.A.1",
            "standarddescription:Understand functions.", "id:3", "grade:7th Grade");
        Assert.Equal(new object[] { 1, "Math", "6th Grade", 2, "6.RP", "Ratios", "Ratio reasoning", "6.RP.A.1", "Understand ratios." },
            Fields(gameManager.DataList[0]));
        Assert.Equal(new object[] { 2, "Science", "8th Grade", 1, "8.F", "Functions", "Define functions", "8.F.A.1", "Understand functions." },
            Fields(gameManager.DataList[1]));
        Assert.Equal(2, gameManager.DataList.Count);
        Assert.Equal(gameManager.DataList.Take(1), gameManager.sixthGradeList);
        Assert.Empty(gameManager.seventhGradeList);
        Assert.Equal(gameManager.DataList.Skip(1), gameManager.eighthGradeList);
    }

    [Fact]
    public void AnIdThatIsNotAWholeNumberThrows()
    {
        // The stub calls Start with DoNotWrapExceptions, so the parse error reaches the test as
        // FormatException and not TargetInvocationException.
        Assert.Throws<FormatException>(() => Load("id:one"));
    }

    /// <summary>
    /// Runs GameManagerScript2.Start alone on a sample file with these lines.
    /// </summary>
    static GameManagerScript2 Load(params string[] lines)
    {
        // A new temporary folder for each call keeps files from other tests out. The data goes
        // under the relative path Assets/Scripts/SampleData.txt.
        string folder = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(Path.Combine(folder, "Assets/Scripts"));
        File.WriteAllLines(Path.Combine(folder, "Assets/Scripts/SampleData.txt"), lines);
        Directory.SetCurrentDirectory(folder);
        // Clears Program's scene, so the frame below runs only this manager's Start.
        Engine.Reset();
        GameManagerScript2 gameManager = new GameObject("GameManager").AddComponent<GameManagerScript2>();
        Engine.Frame();
        return gameManager;
    }

    /// <summary>
    /// The nine fields of a standard, read by name from a StackDataAPI2 or a BlockScript.
    /// </summary>
    static object[] Fields(object standard)
    {
        // Takes the public field names of StackDataAPI2 and reads the same-named field from the
        // given object. A BlockScript therefore needs public fields under those names, or GetField
        // returns null and GetValue throws.
        return typeof(StackDataAPI2).GetFields().Select(field => standard.GetType().GetField(field.Name).GetValue(standard)).ToArray();
    }
}
