// The start: runs the game on the engine stand-in of stubs/, from commands read one a line on standard
// input, and prints after each what a player would see and hear.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Start();
        Console.WriteLine(Status());
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Console.WriteLine(Execute(line) ? Status() : "commands: press A|D|R, click METHOD [N], move X Y, fire on|off, wait S");
        }
    }

    public static void Start()
    {
        Scenes.Register();
        Engine.Boot("Main Menu");
        // A few frames, so that the menu has found its preview and text.
        Engine.Run(0.05f);
    }

    /// <summary>Runs one command: a key, button or input takes its frame and one more; wait S takes S seconds.</summary>
    public static bool Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words[0])
            {
                case "press":
                    Engine.Press(Enum.Parse<KeyCode>(words[1], true));
                    break;
                case "click":
                    object[] arguments = words.Skip(2).Select(w => (object)int.Parse(w)).ToArray();
                    typeof(LevelManager).GetMethod(words[1]).Invoke(UnityEngine.Object.FindObjectOfType<LevelManager>(), arguments);
                    break;
                case "move":
                    GameObject.Find("Player").SendMessage("OnMove", new InputValue(new Vector2(Number(words[1]), Number(words[2]))));
                    break;
                case "fire":
                    GameObject.Find("Player").SendMessage("OnFire", new InputValue(words[1] == "on"));
                    break;
                case "wait":
                    Engine.Run(Number(words[1]));
                    return true;
                default:
                    return false;
            }
        }
        catch (System.Reflection.TargetInvocationException e)
        {
            // A button whose script fails: the engine logs it and goes on.
            Console.Error.WriteLine(e.InnerException);
        }
        catch (Exception e) when (e is IndexOutOfRangeException or FormatException or ArgumentException or NullReferenceException or System.Reflection.TargetParameterCountException)
        {
            return false;
        }
        // The input's frame, then one more: the scripts show some changes a frame late.
        Engine.Frame();
        Engine.Frame();
        return true;
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    public static string Status()
    {
        StringBuilder status = new StringBuilder();
        AudioSource music = GameManager.instance.GetComponent<AudioSource>();
        status.Append($"scene: {SceneManager.GetActiveScene().name} | music: {music.clip?.name} at {music.volume:0.0}{(music.isPlaying ? "" : " (stopped)")}");
        status.Append($" | heard: {Counted(music.played.Select(c => c.name))} | time x{Time.timeScale} | window {Screen.width}x{Screen.height}{(Screen.fullScreen ? " fullscreen" : "")}");
        music.played.Clear();
        Player player = UnityEngine.Object.FindObjectOfType<Player>();
        if (player != null)
        {
            Health health = player.GetComponent<Health>();
            GameObject shot = GameObject.Find("Projectile").transform.GetChild(0).gameObject;
            status.Append($"\nplayer: {player.GetComponent<SpriteRenderer>().sprite.name} at {player.transform.position} HP {health.GetHealth()}/{health.GetMaxHealth()}{(health.IsAlive() ? "" : " dead")}");
            status.Append($" | shot: {shot.GetComponent<SpriteRenderer>().sprite.name} x{shot.transform.localScale.x} damage {shot.GetComponent<DamageDealer>().GetDamage()}");
            status.Append($" | on screen: {Counted(Engine.Active<Collider2D>().Where(c => OnScreen(c.transform)).Select(c => c.CompareTag("Enemy_Projectile") ? "enemy shot" : c.name.StartsWith("Enemy") ? "enemy" : c.name))}");
            Transform effects = GameObject.Find("Effects").transform;
            AudioSource itemSound = GameObject.Find("ItemSoundManager").GetComponent<AudioSource>();
            status.Append($"\nitem sound at {itemSound.volume:0.0}{(itemSound.isPlaying ? "" : " (stopped)")} | effects at {Counted(Enumerable.Range(0, effects.childCount).Select(i => effects.GetChild(i).position.ToString()))} | camera at {Camera.main.transform.position}");
            status.Append($" | background offset {UnityEngine.Object.FindObjectOfType<SpriteScroller>().GetComponent<SpriteRenderer>().material.mainTextureOffset}");
        }
        foreach (TextMeshProUGUI text in Engine.Active<TextMeshProUGUI>().Where(t => Visible(t.transform)))
        {
            status.Append($"\ntext {text.name}: {text.text.Replace("\n", "\\n")}");
        }
        foreach (Slider slider in Engine.Active<Slider>())
        {
            status.Append($"\nslider {slider.name}: {slider.value}/{slider.maxValue}");
        }
        foreach (Image image in Engine.Active<Image>().Where(i => Visible(i.transform) && (i.sprite != null || i.color.g < 1)))
        {
            status.Append($"\nimage {image.name}: {image.sprite?.name}{(image.color.g < 1 ? " " + image.color : "")}");
        }
        return status.ToString();
    }

    static string Counted(IEnumerable<string> names)
    {
        return string.Join(", ", names.GroupBy(n => n).Select(g => $"{g.Key} x{g.Count()}"));
    }

    static bool OnScreen(Transform transform)
    {
        Camera view = Camera.main;
        Vector3 offset = transform.position - view.transform.position;
        return Math.Abs(offset.x) <= view.orthographicSize * view.aspect && Math.Abs(offset.y) <= view.orthographicSize;
    }

    /// <summary>Nothing under a parent of scale (nearly) 0 is seen.</summary>
    static bool Visible(Transform transform)
    {
        for (; transform != null; transform = transform.parent)
        {
            if (transform.localScale.x < 0.001f)
            {
                return false;
            }
        }
        return true;
    }
}
