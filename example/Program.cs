using System;
using System.Linq;
using UnityEngine;

// The host: loads the scene "play", then runs it on typed commands, one a line, and prints a status
// line after each.

// A fixed seed, so that a round plays the same each time.
UnityEngine.Random.InitState(1);
PlayScene.Load();
Status();
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Trim().Split(' ', 4);
    try
    {
        switch (words[0])
        {
            case "tap":
                Engine.Frame(tap: true);
                break;
            case "back":
                Engine.Frame(back: true);
                break;
            case "wait":
                for (int i = (int)Math.Round(float.Parse(words[1]) * 60); i > 0; i--)
                {
                    Engine.Frame();
                }
                break;
            case "turn":
                // The joystick's part: nothing while it is disabled.
                if (PlayerControler.instence.etc.enabled)
                {
                    PlayerControler.instence.transform.localEulerAngles = new Vector3(0, float.Parse(words[1]), 0);
                }
                break;
            case "send":
                // What a button or the native layer (UnitySendMessage) does.
                GameObject target = GameObject.Find(words[1]) ?? throw new ArgumentException("no active object " + words[1]);
                target.SendMessage(words[2], words.Length > 3 ? words[3] : null);
                break;
            case "show":
                Engine.objects.First(o => o.name == words[1]).SetActive(true);
                break;
            default:
                Console.WriteLine("commands: tap, back, wait S, turn D, send OBJECT METHOD [ARG], show NAME");
                break;
        }
    }
    catch (Exception e)
    {
        Console.WriteLine(e.GetType().Name + ": " + e.Message);
    }
    Status();
}

static void Status()
{
    Manager manager = Manager._instance;
    Transform player = PlayerControler.instence.transform;
    Transform canvas = GameObject.Find("Canvas").transform;
    string shown = string.Join(", ", Enumerable.Range(0, canvas.childCount).Select(canvas.GetChild)
        .Where(t => t.gameObject.activeSelf).Select(t => t.name));
    Console.WriteLine($"[{Time.time:F2}s] isPlay {manager.isPlay}, player {player.position}, holds "
        + (player.childCount == 3 ? player.GetChild(2).name : "-") + $", enemyNum {manager.enemyNum}, ggType {manager.ggType}, "
        + $"hitProbability {PlayerControler.instence.hitProbability}, Canvas: {shown}");
}
