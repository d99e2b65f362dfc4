// The host's screen as text: the open panels under Canvas with their visible texts and buttons, then a
// top-down map of the level's active objects (one letter a kind; top row = largest z) and the player.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    static class Look
    {
        const string kLetters = ".#PTGEOBK.D..SC";

        public static void Print()
        {
            Console.WriteLine("== look ==");
            GameObject canvas = GameObject.Find("Canvas");
            if (canvas)
            {
                foreach (Transform t in canvas.transform)
                {
                    // Panels are EffectWidgets; the joystick shows no text.
                    if (!t.gameObject.activeSelf || !t.GetComponent<EffectWidget>() || t.GetComponent<HandlePanel>())
                        continue;
                    StringBuilder line = new StringBuilder("panel ").Append(t.name.Replace("(Clone)", "").Trim()).Append(':');
                    foreach (Text text in t.GetComponentsInChildren<Text>())
                        if (text.enabled && !string.IsNullOrEmpty(text.text))
                            line.Append(" \"").Append(text.text).Append('"');
                    foreach (Button button in t.GetComponentsInChildren<Button>())
                        if (button.enabled)
                        {
                            // A button with an icon shows its sprite's name (the setting toggles).
                            Image icon = button.GetComponent<Image>();
                            line.Append(" [").Append(button.name).Append(icon && icon.sprite ? " " + icon.sprite.name : "").Append(']');
                        }
                    Console.WriteLine(line);
                }
            }
            Map();
        }

        static void Map()
        {
            LevelManager level = UnityEngine.Object.FindObjectOfType<LevelManager>();
            GameObject rotate = GameObject.Find("GameScene/Game/Rotate");
            if (!level || !rotate || level.width <= 0 || level.height <= 0)
                return;
            // The built level is "Next" until LevelRealStart renames it "Current".
            Transform layer = rotate.transform.Find("Current");
            if (!layer || layer.GetComponentsInChildren<ObjectBase>().Length == 0)
                layer = rotate.transform.Find("Next");
            Transform playerLayer = rotate.transform.Find("PlayerLayer");

            int w = level.width, h = level.height;
            char[][] rows = new char[h + 1][];
            for (int z = 0; z <= h; z++)
                rows[z] = new string('.', w).ToCharArray();
            // Walls first, then items, guards and the player on top.
            foreach (char kind in "#TEOBKDSCGP")
                foreach (Transform root in new[] { layer, playerLayer })
                    foreach (ObjectBase ob in root ? root.GetComponentsInChildren<ObjectBase>() : new ObjectBase[0])
                    {
                        Vector3 p = root.InverseTransformPoint(ob.transform.position);
                        int gx = Mathf.RoundToInt(p.x + w / 2f), gz = Mathf.RoundToInt(p.z + h / 2f);
                        if (Letter(ob) == kind && gx >= 0 && gx < w && gz >= 0 && gz <= h)
                            rows[gz][gx] = kind;
                    }
            for (int z = h; z >= 1; z--)
                Console.WriteLine(new string(rows[z]));
            Player player = UnityEngine.Object.FindObjectOfType<Player>();
            if (player)
            {
                Vector3 pos = player.transform.position;
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "player {0:0.00} {1:0.00}", pos.x, pos.z));
            }
            // A guard's light once its colour was changed (red on sight, back on reborn, off on death).
            MaterialPropertyBlock block = new MaterialPropertyBlock();
            foreach (Guard guard in layer.GetComponentsInChildren<Guard>())
            {
                if (guard.order != 0)
                    continue;
                guard.transform.Find("Light").GetComponent<MeshRenderer>().GetPropertyBlock(block);
                Color c = block.GetColor("_Color");
                if (c != new Color(0, 0, 0, 0))
                    Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "guard light {0:0.00} {1:0.00} {2:0.00} {3:0.00}", c.r, c.g, c.b, c.a));
            }
        }

        // One letter per ObjectType from Empty (100) on; a guard's waypoints (order > 0) show as ground.
        static char Letter(ObjectBase ob)
        {
            int i = (int)ob.objectType - (int)ObjectBase.ObjectType.Empty;
            if (i < 0 || i >= kLetters.Length || ob.objectType == ObjectBase.ObjectType.Guard && ob.order != 0)
                return '.';
            return kLetters[i];
        }
    }
}
