/*
 * Runs the scripts in a console in place of the Unity player. Build resets the engine, creates the
 * towers, blocks, texts, panel and test button, and runs the first frame. Main then reads standard
 * input line by line. Run turns each line into input state, a pointer target or a direct
 * CameraController call, and advances the frames. Show formats the camera, detail panel, blocks
 * and button. A key or button press that Run adds to Input lasts one frame, because Engine.Frame
 * clears those sets at its end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the Unity player's part: builds the scene that the scripts look up, turns typed commands
/// into input, button clicks and frames, and prints what the scene shows.
/// </summary>
public static class Program
{
    /// <summary>
    /// Printed for an unknown or empty command, and for a numeric argument that fails to parse.
    /// </summary>
    public const string commands = "commands: press KEY (1, 2, 3, space), down N, up N (mouse button N: 0 left, 1 right), "
        + "hover NAME, hover (onto nothing), left, right, test, wait SECONDS";

    public static CameraController camController;
    public static GameObject detailPanel;
    public static Text[] texts;
    public static Image testButton;

    static void Main()
    {
        Build();
        Console.WriteLine(Show());
        string line;
        // Stops at end of input, when ReadLine returns null.
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            try
            {
                Console.WriteLine(Run(line));
            }
            catch (FormatException)
            {
                Console.WriteLine(commands);
            }
        }
    }

    /// <summary>
    /// Builds the scene afresh and runs its first frame.
    /// </summary>
    public static void Build()
    {
        Engine.Reset();
        // Show and the tests read these by index, in this order: cluster, subject, standard id.
        texts = new[] { "clusterText", "subjectText", "standardIDText" }
            .Select(name => new GameObject(name).AddComponent<Text>()).ToArray();
        detailPanel = new GameObject("MoreDetailPanel");
        Material glass = new Material { name = "Glass" };
        Material wood = new Material { name = "Wood" };
        Material stone = new Material { name = "Stone" };
        Material hover = new Material { name = "Hover", color = new Color(1, 1, 0, 1) };

        camController = new GameObject("CameraController").AddComponent<CameraController>();
        camController.cam = new GameObject("FreeLookCamera").AddComponent<CinemachineFreeLook>();
        // The tests expect these speeds back while the left button is held.
        camController.cam.m_XAxis.m_MaxSpeed = 300;
        camController.cam.m_YAxis.m_MaxSpeed = 2;
        camController.camTarget = new GameObject("CamTarget");
        camController.towerPositions = new Transform[3];
        camController.towers = new TowerController[3];
        for (int t = 0; t < 3; t++)
        {
            // Tower t gets grade t + 6 and x position 10 * t, so Tower6, Tower7 and Tower8 stand
            // at x 0, 10 and 20. Their blocks are named grade-number, e.g. t = 1, b = 2 gives
            // "7-3", which is the name that hover commands pass to GameObject.Find.
            TowerController tower = new GameObject("Tower" + (t + 6)).AddComponent<TowerController>();
            tower.transform.position = new Vector3(10 * t, 0, 0);
            tower.grade = t + 6;
            tower.blocks = new Rigidbody[3];
            for (int b = 0; b < 3; b++)
            {
                GameObject blockObject = new GameObject(tower.grade + "-" + (b + 1));
                tower.blocks[b] = blockObject.AddComponent<Rigidbody>();
                // Blocks start kinematic, so Show reports "kinematic" until a script changes that.
                tower.blocks[b].isKinematic = true;
                blockObject.AddComponent<MeshRenderer>();
                BlockScript block = blockObject.AddComponent<BlockScript>();
                block.glassMat = glass;
                block.woodMat = wood;
                block.stoneMat = stone;
                block.hoverMat = hover;
            }
            camController.towerPositions[t] = tower.transform;
            camController.towers[t] = tower;
        }
        camController.camTarget.transform.position = camController.towerPositions[0].position;
        new GameObject("GameManager").AddComponent<GameManagerScript2>();

        GameObject button = new GameObject("TestButton");
        testButton = button.AddComponent<Image>();
        MouseHoverScript hoverScript = button.AddComponent<MouseHoverScript>();
        hoverScript.image = testButton;
        hoverScript.hoverMat = hover;
        // The chained assignment gives the button and defaultColor the same white.
        testButton.color = hoverScript.defaultColor = new Color(1, 1, 1, 1);
        hoverScript.camController = camController;
        Engine.Frame();
        // The panel starts active so that the blocks find it, and is hidden once they have.
        detailPanel.SetActive(false);
    }

    /// <summary>
    /// Runs one command and its frames, and returns what the scene shows, or the command list.
    /// </summary>
    public static string Run(string command)
    {
        // RemoveEmptyEntries tolerates repeated spaces. A blank line leaves no words, so
        // FirstOrDefault gives null and the default case returns the command list.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string argument = words.Length > 1 ? words[1] : "";
        int frames = 1;
        switch (words.FirstOrDefault())
        {
            case "press":
                Input.keysDown.Add(argument);
                break;
            case "down":
                Input.buttonsDown.Add(int.Parse(argument));
                break;
            case "up":
                Input.buttonsUp.Add(int.Parse(argument));
                break;
            case "hover":
                // Bare "hover" passes the empty string, which names no object Build makes, so
                // hovered becomes null and the next frame sends OnMouseExit.
                Engine.hovered = GameObject.Find(argument);
                break;
            case "left":
                camController.MoveCamTargetLeft();
                break;
            case "right":
                camController.MoveCamTargetRight();
                break;
            case "test":
                camController.testMyStack();
                break;
            case "wait":
                // Converts seconds to whole frames of deltaTime. 0.5 / (1/32) = 16 frames, and 0.9
                // gives 28.8, rounded to 29. Zero or negative seconds run no frame.
                frames = (int)Math.Round(float.Parse(argument) / Engine.deltaTime);
                break;
            default:
                return commands;
        }
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
        }
        return Show();
    }

    public static string Show()
    {
        CinemachineFreeLook cam = camController.cam;
        List<string> lines = new List<string>
        {
            $"tower {camController.curCamTarget} in view, camera target at {camController.camTarget.transform.position}",
            $"camera may rotate: {camController.isCameraRotationEnabled}, speeds {cam.m_XAxis.m_MaxSpeed} and {cam.m_YAxis.m_MaxSpeed}",
            $"detail panel {(detailPanel.activeSelf ? "shown" : "hidden")}: cluster '{texts[0].text}', "
                + $"subject '{texts[1].text}', standard id '{texts[2].text}'",
        };
        // Nine lines in tower order, then block order within each tower.
        foreach (Rigidbody rb in camController.towers.SelectMany(tower => tower.blocks))
        {
            string material = rb.GetComponent<MeshRenderer>().material?.name ?? "no material";
            lines.Add($"{rb.gameObject.name}: standard '{rb.GetComponent<BlockScript>().standardid}', {material}, {State(rb)}");
        }
        lines.Add($"TestButton colour {testButton.color}");
        return string.Join("\n", lines);
    }

    public static string State(Rigidbody rb)
    {
        // The == here is the stub's overload, so a destroyed Rigidbody reads as "removed".
        return rb == null ? "removed" : rb.isKinematic ? "kinematic" : "falling";
    }
}
