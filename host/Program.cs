// The short example that plays Unity's part: it makes the GameObject that holds MainCom (with the
// MainCom2 and Camera that MainCom looks up), runs the stand-in's frames and presses the keys it is
// given. Usage: dotnet run --project host -- [frames] [frame:KeyCode:down|up ...] [--keys file]
// (a keys file holds one "frame key down|up" a line).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

static class Program
{
  static int Main(string[] args)
  {
    int frames = 600;
    var presses = new List<(int frame, KeyCode key, bool down)>();
    for (int i = 0; i < args.Length; i++)
    {
      if (args[i] == "--keys") foreach (string line in File.ReadAllLines(args[++i])) add(presses, line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
      else if (args[i].Contains(":")) add(presses, args[i].Split(':'));
      else frames = int.Parse(args[i]);
    }

    // no asset bundles are built here: the prefabs and sounds come from Assets/Resources, as in the editor
    AssetPrefabMan.ResourceType = AssetPrefabMan.RESOURCE_TYPE.RESOURCE_DIR;
    var go = new GameObject("Main Camera");
    go.tag = "MainCamera";
    go.AddComponent<Camera>();
    var fade = new GameObject("FADE_SPRITE");
    fade.transform.SetParent(go.transform, false);
    fade.AddComponent<SpriteRenderer>();
    go.AddComponent<MainCom2>();
    go.AddComponent<MainCom>();

    for (int f = 0; f < frames; f++)
    {
      foreach (var p in presses)
      {
        if (p.frame != f) continue;
        Debug.Log("host: frame " + f + " key " + p.key + (p.down ? " down" : " up") + heroInfo());
        if (p.down) UnityLoop.KeyDown(p.key); else UnityLoop.KeyUp(p.key);
      }
      UnityLoop.Step();
      if (f % 30 == 0) Debug.Log("host: frame " + f + fightInfo()); // TEMP fight
      if (UnityLoop.QuitRequested) break;
    }
    Debug.Log("host: end" + heroInfo()); { var h = Night.Game.theOne.stage.hero; Debug.Log("host: TEMP atk " + h.getCurTotalATK() + " str " + h.unitAttr.STR.initial + " elem " + h.getCurWeaponElement()); }
    { var hgo = Night.Game.theOne.stage.hero.aniObj.getUnityGO(); Debug.Log("host: hero go null " + (hgo == null) + " fp " + Night.Game.theOne.stage.hero.filePathName); if (hgo != null) Debug.Log("host: hero go " + hgo.name + " ph " + fld(hgo, "bPlaceholder") + tree(hgo.transform, "")); } // TEMP
    foreach (Exception e in UnityLoop.Errors) Console.Error.WriteLine(e);
    return UnityLoop.Errors.Count == 0 ? 0 : 1;
  }

  // what the scene view would show of the hero: where it stands and its action
  static string heroInfo()
  {
    Night.Hero hero = Night.Game.theOne != null ? Night.Game.theOne.stage.hero : null;
    if (hero == null) return "";
    return ", hero at (" + hero.pos.x.ToString("0.00") + ", " + hero.pos.y.ToString("0.00") + ")" + (hero.actSys.curAct != null ? " " + hero.actSys.curAct.name : "");
  }

  // TEMP fight
  static string fightInfo()
  {
    if (Night.Game.theOne == null || Night.Game.theOne.stage == null) return "";
    string s = "";
    foreach (Night.StageObj so in Night.Game.theOne.stage.getObjList())
    {
      var sa = so as Night.StageActObj;
      if (sa == null || sa.unitAttr == null) continue;
      if (so is Night.Hero hh) s += " exp " + hh.levelExp.curExp + " money " + hh.unitAttr.money;
      s += " | " + so.GetType().Name + " (" + so.pos.x.ToString("0.00") + "," + so.pos.y.ToString("0.00") + ") HP " + sa.unitAttr.HP.cur + "/" + sa.unitAttr.HP.max + (sa.actSys != null && sa.actSys.curAct != null ? " " + sa.actSys.curAct.name : "") + (sa.aiGraph != null && sa.aiGraph.getCurAIWork() != null ? " ai " + sa.aiGraph.getCurAIWork().GetType().Name + " tgt " + (sa.aiData.targetObj != null) + " scout " + r(sa.aiData.scoutRect) : "") +   " rect " + r(so.rect) + overlapInfo(sa);
    }
    return s;
  }

  static string aiDbg(Night.StageActObj sa)
  {
    var w = sa.aiGraph != null ? sa.aiGraph.getCurAIWork() : null;
    if (w == null) return "";
    var bf = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public;
    string s = "";
    for (var t = w.GetType(); t != null; t = t.BaseType)
      foreach (var f in t.GetFields(bf | System.Reflection.BindingFlags.DeclaredOnly))
        if (f.Name == "mode" || f.Name.EndsWith("Clock") || f.Name == "endAIName") { object v = f.GetValue(w); s += " " + f.Name + "=" + v + (v is Talribex.Time.Clock c ? "(" + c.bEnd + ")" : ""); }
    return s + " bw " + sa.aiGraph.bStopWork + " en " + sa.aiGraph.bEnable;
  }

  static string tree(Transform t, string ind)
  {
    string s = "\n" + ind + t.name + " ph " + fld(t.gameObject, "bPlaceholder");
    foreach (Transform c in t) s += tree(c, ind + "  ");
    return s;
  }

  static object fld(object o, string n)
  {
    if (o == null) return null;
    for (var t = o.GetType(); t != null; t = t.BaseType)
    {
      var f = t.GetField(n, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
      if (f != null) return f.GetValue(o);
    }
    return "?";
  }

  static string ooInfo(Talribex.Overlap.OverlapObj oo)
  {
    if (oo == null) return "null";
    var v = (System.Collections.IList)fld(oo, "vRect");
    string s = "mask " + fld(oo, "mask") + " en " + oo.bEnable + " rects";
    foreach (object rr in v) s += " " + r((Talribex.Geometry.Rect)fld(rr, "rect"));
    return s;
  }

  static string overlapInfo(Night.StageActObj sa)
  {
    string s = " atkFlag " + sa.attackTargetFlag + " passive {" + ooInfo(sa.passiveOverlapObj) + "}";
    if (sa.activeOverlapGroup != null) foreach (Talribex.Overlap.OverlapObj oo in (System.Collections.IList)fld(sa.activeOverlapGroup, "vActiveObj")) s += " active {" + ooInfo(oo) + "}";
    return s;
  }

  static string r(Talribex.Geometry.Rect x) { return "[" + x.left.ToString("0.0") + "," + x.top.ToString("0.0") + "," + x.right.ToString("0.0") + "," + x.bottom.ToString("0.0") + "]"; }

  static void add(List<(int, KeyCode, bool)> presses, string[] part)
  {
    if (part.Length < 3) return;
    presses.Add((int.Parse(part[0]), Enum.Parse<KeyCode>(part[1]), part[2] == "down"));
  }
}
