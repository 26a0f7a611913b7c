// Stand-in for Unity's services: Time, Input, PlayerPrefs (kept in a file), Resources (text files
// under Application.dataPath/Resources), Application, Debug, WWW/WWWForm (real HTTP POST), scenes
// and audio. What Unity would show or play is printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float time;
        public static float deltaTime = .02f;
    }

    public enum KeyCode { LeftShift, RightShift }

    public static class Input
    {
        public static Vector3 mousePosition;
        internal static readonly Queue<bool> presses = new Queue<bool>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static bool held, down, up;

        /// <summary>
        /// Only button 0 is ever reported; Unity also reports the other mouse buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }

        /// <summary>A queued press or release takes effect on the next frame, one a frame.</summary>
        internal static void BeginFrame()
        {
            down = up = false;
            if (presses.Count > 0)
            {
                held = presses.Dequeue();
                down = held;
                up = !held;
            }
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string loadedFrom;

        /// <summary>The file: PLAYERPREFS_PATH, or playerprefs.txt in the user's data folder.</summary>
        static string FilePath
        {
            get
            {
                return Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ??
                    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "bubble-shooter", "playerprefs.txt");
            }
        }

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = new Dictionary<string, int>();
                    if (File.Exists(loadedFrom))
                    {
                        foreach (string line in File.ReadAllLines(loadedFrom))
                        {
                            int eq = line.LastIndexOf('=');
                            values[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1));
                        }
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key)
        {
            int v;
            return Values.TryGetValue(key, out v) ? v : 0;
        }

        public static void SetInt(string key, int value)
        {
            // Rewrites the whole file on each call, whereas Unity keeps changes in memory until
            // PlayerPrefs.Save or quitting.
            Values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(loadedFrom)));
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> kv in values)
            {
                lines.Add(kv.Key + "=" + kv.Value);
            }
            File.WriteAllLines(loadedFrom, lines);
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            // Only .txt files load, as TextAsset; other asset types give null here, unlike Unity.
            string file = Application.dataPath + "/Resources/" + path + ".txt";
            return File.Exists(file) ? new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } : null;
        }
    }

    public static class Application
    {
        static string data;

        /// <summary>UNITY_DATA_PATH, or the project's src/ folder (the Assets folder) above the program.</summary>
        public static string dataPath
        {
            get
            {
                if (data == null)
                {
                    data = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                    for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); data == null && d != null; d = d.Parent)
                    {
                        if (File.Exists(Path.Combine(d.FullName, "Game.csproj")))
                        {
                            data = Path.Combine(d.FullName, "src");
                        }
                    }
                }
                return data;
            }
            set { data = value; }
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("[OpenURL] " + url);
        }

        public static void Quit()
        {
            // The program keeps running, unlike Unity's Quit in a built player.
            Console.WriteLine("[Quit]");
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("[Error] " + message);
        }

        public static void LogException(Exception e)
        {
            Console.WriteLine("[Exception] " + e);
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }

    /// <summary>A real HTTP POST of the form; HttpClient honours HTTP_PROXY.</summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task task;
        public string text = "";
        public string error;

        /// <summary>
        /// Always a POST of the form; Unity's WWW can also send a GET without a form.
        /// </summary>
        public WWW(string url, WWWForm form)
        {
            task = Send(url, form);
        }

        async Task Send(string url, WWWForm form)
        {
            try
            {
                HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }

        internal void Wait()
        {
            task.Wait();
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("[Sound] " + clip.name);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Drops the scene's objects at the end of the frame and has the host build the named scene.</summary>
        public static void LoadScene(string sceneName)
        {
            Host.pendingScene = sceneName;
        }
    }
}
