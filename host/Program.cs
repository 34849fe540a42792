// The short example that plays Unity's part: it makes the GameObject that holds MainCom (with the
// MainCom2 and Camera that MainCom looks up), runs the stand-in's frames and presses the keys it is
// given. Usage: dotnet run --project host -- [frames] [frame:KeyCode:down|up ...] [--keys file] [--sheets frame]
// (a keys file holds one "frame key down|up" a line; --sheets presses the editor's download buttons at that frame).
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
    int sheetsFrame = -1;
    for (int i = 0; i < args.Length; i++)
    {
      if (args[i] == "--keys") foreach (string line in File.ReadAllLines(args[++i])) add(presses, line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
      else if (args[i] == "--sheets") sheetsFrame = int.Parse(args[++i]);
      else if (args[i].Contains(":")) add(presses, args[i].Split(':'));
      else frames = int.Parse(args[i]);
    }

    // no asset bundles are built here: the prefabs and sounds come from Assets/Resources, as in the editor
    AssetPrefabMan.ResourceType = AssetPrefabMan.RESOURCE_TYPE.RESOURCE_DIR;
    // the blank prefabs lack what the editor sets: the item info's INFO (findComponentR looks only at children
    // that exist), the save point menu's MenuCom with its five items
    var info = new GameObject("INFO", typeof(TMPro.TextMeshPro));
    info.transform.SetParent(((GameObject)Resources.Load("UI/UI_FULL/ITEM_INFO")).transform, false);
    var menu = new GameObject("MENU");
    menu.transform.SetParent(((GameObject)Resources.Load("UI/UI_FULL/UI_TALK_MENU")).transform, false);
    var menuCom = menu.AddComponent<MenuCom>();
    menuCom.vItem = new GameObject[5];
    for (int i = 0; i < menuCom.vItem.Length; i++)
    {
      menuCom.vItem[i] = new GameObject("ITEM" + i, typeof(TMPro.TextMeshPro));
      menuCom.vItem[i].transform.SetParent(menu.transform, false);
    }
    // the sword's (item 50's meshA): the weapon trail that WeaponGroup.getXWeaponTrail looks up, with the blade's two points
    var sword = Resources.Load<GameObject>("Character/Hero/Weapon/Sword");
    var trail = new GameObject("Trail").AddComponent<XftWeapon.XWeaponTrail>();
    trail.transform.SetParent(sword.transform, false);
    trail.PointStart = new GameObject("PointStart").transform;
    trail.PointStart.SetParent(trail.transform, false);
    trail.PointEnd = new GameObject("PointEnd").transform;
    trail.PointEnd.SetParent(trail.transform, false);
    trail.PointEnd.localPosition = new Vector3(1.5f, 0, 0);
    // the brick wall's (the pot's prefab too): a box taller than the 2 the hero's soft block leaves out at his feet,
    // a hurt box wide enough for his attack where he stops
    var wall = (GameObject)Resources.Load("GameScene/Cellar/BreakableItems/Pots/BrickWall");
    wall.AddComponent<BoxCollider2D>().size = new Vector2(1, 4);
    var hurt = new GameObject("HurtBox");
    hurt.transform.SetParent(wall.transform, false);
    hurt.AddComponent<BoxCollider2D>().size = new Vector2(3, 4);
    // the hero's art: the bow string's bone, where his arrows leave (EquipMesh), at his hand's height in front of him
    var bowString = new GameObject("string");
    bowString.transform.SetParent(((GameObject)Resources.Load("Character/hero")).transform, false);
    bowString.transform.localPosition = new Vector3(0.5f, 1.6f, 0);
    // the rat's: a hurt box from its feet up, 2 high, that an arrow meets
    var ratHurt = new GameObject("HurtBox");
    ratHurt.transform.SetParent(((GameObject)Resources.Load("Character/BigRat")).transform, false);
    ratHurt.transform.localPosition = new Vector3(0, 1, 0);
    ratHurt.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
    var go = new GameObject("Main Camera");
    go.tag = "MainCamera";
    go.AddComponent<Camera>();
    var fade = new GameObject("FADE_SPRITE");
    fade.transform.SetParent(go.transform, false);
    fade.AddComponent<SpriteRenderer>();
    go.AddComponent<MainCom2>();
    // the image effects that BloomParam looks up on the Main Camera
    go.AddComponent<UnityStandardAssets.ImageEffects.Bloom>();
    go.AddComponent<AmplifyColorEffect>();
    go.AddComponent<MainCom>();

    for (int f = 0; f < frames; f++)
    {
      foreach (var m in moves)
      {
        if (m.frame != f) continue;
        Debug.Log("host: frame " + f + " mouse (" + m.pos.x + ", " + m.pos.y + ")");
        UnityLoop.SetMousePosition(m.pos);
      }
      foreach (var p in presses)
      {
        if (p.frame != f) continue;
        logTexts(f);
        Debug.Log("host: frame " + f + " key " + p.key + (p.down ? " down" : " up") + heroInfo());
        if (p.down) UnityLoop.KeyDown(p.key); else UnityLoop.KeyUp(p.key);
      }
      if (f == sheetsFrame)
      {
        // the editor's buttons on the running MainCom: download the formula, text and serial number sheets
        Debug.Log("host: frame " + f + " download sheets");
        MainCom.theOne.readFromulaGooleSheet();
        MainCom.theOne.readTextGoogleSheet();
        MainCom.theOne.readSerialNumberGooleSheet();
      }
      UnityLoop.Step();
      if (UnityLoop.QuitRequested) break;
    }
    logTexts(frames);
    Debug.Log("host: end" + heroInfo());
    foreach (Exception e in UnityLoop.Errors) Console.Error.WriteLine(e);
    return UnityLoop.Errors.Count == 0 ? 0 : 1;
  }

  // what the scene view would show of the hero: where it stands, its action, the weapon in its hand, its money and HP bar
  static string heroInfo()
  {
    Night.Hero hero = Night.Game.theOne != null ? Night.Game.theOne.stage.hero : null;
    if (hero == null) return "";
    Talribex.Item.ItemSlot weapon = hero.getCurWeapon();
    return ", hero at (" + hero.pos.x.ToString("0.00") + ", " + hero.pos.y.ToString("0.00") + ")" + (hero.actSys.curAct != null ? " " + hero.actSys.curAct.name : "")
      + (weapon != null && weapon.baseItem != null ? " with " + weapon.baseItem.name : "") + ", money " + hero.unitAttr.money
      + ", HP " + hero.unitAttr.HP.cur + trailInfo(hero) + bossInfo() + monsterInfo(hero) + windowInfo();
  }

  // what the open dialog windows show: the line of the movie text, the answer picked in the choice box, the attribute window
  static string windowInfo()
  {
    Night.GameUI ui = Night.Game.theOne.gameUI;
    if (ui == null) return "";
    return (ui.movieTextWnd != null && ui.movieTextWnd.bSelfShow ? ", dialog \"" + ui.movieTextWnd.curStepText + "\"" : "")
      + (ui.selectWnd != null && ui.selectWnd.bSelfShow ? ", choice " + ui.selectWnd.vItem[ui.selectWnd.curSelect] : "")
      + (ui.attribPlusWnd != null && ui.attribPlusWnd.bSelfShow ? ", attribute window" : "");
  }

  // the weapon's trail while it shows: the points it has drawn
  static string trailInfo(Night.Hero hero)
  {
    XftWeapon.XWeaponTrail trail = hero.equipMesh.weaponGroup.getXWeaponTrail(hero.curWeaponOffset);
    return trail != null && trail.gameObject.activeSelf ? ", trail " + trail.SnapshotList.Count + " points" : "";
  }

  // the monster nearest the hero: its act, its HP and the effects on it (BURN, BLEED, POISON…)
  static string monsterInfo(Night.Hero hero)
  {
    Night.StageActObj near = null;
    foreach (Night.StageObj so in Night.Game.theOne.stage.getObjList())
      if (so is Night.StageActObj sao && !(so is Night.NPC) && so != hero && so.unitAttr != null && (near == null || Math.Abs(so.pos.x - hero.pos.x) < Math.Abs(near.pos.x - hero.pos.x))) near = sao;
    if (near == null) return "";
    string info = ", " + near.name + (near.actSys.curAct != null ? " " + near.actSys.curAct.name : "") + " HP " + near.unitAttr.HP.cur + "/" + near.unitAttr.HP.max;
    for (var buff = (Night.BuffEffectMan.BUFF)0; buff < Night.BuffEffectMan.BUFF.COUNT; buff++)
      if (near.buffEffectman.hasBuff(buff)) info += " " + buff;
    return info;
  }

  // the boss bar (BossWnd) while it shows: the HP of the boss in battle
  static string bossInfo()
  {
    Night.GameUI ui = Night.Game.theOne.gameUI;
    if (ui == null || ui.bossWnd == null || !ui.bossWnd.bSelfShow) return "";
    foreach (Night.StageObj so in Night.Game.theOne.stage.getObjList())
      if (so.bBoss && so.bBeginBattle && so.unitAttr != null) return ", boss bar " + so.name + " HP " + so.unitAttr.HP.cur + "/" + so.unitAttr.HP.max;
    return ", boss bar";
  }

  // the texts the game's windows show (the TextMeshPros under GameUI that are active): those new since the last key
  static HashSet<(TMPro.TextMeshPro, string)> shownTexts = new HashSet<(TMPro.TextMeshPro, string)>();

  static void logTexts(int f)
  {
    GameObject ui = GameObject.Find("GameUI");
    if (ui == null) return;
    var shown = new HashSet<(TMPro.TextMeshPro, string)>();
    var vNew = new List<string>();
    foreach (TMPro.TextMeshPro tm in ui.GetComponentsInChildren<TMPro.TextMeshPro>())
    {
      if (tm.text == "" || !shown.Add((tm, tm.text)) || shownTexts.Contains((tm, tm.text))) continue;
      vNew.Add(tm.gameObject.name + ": " + tm.text.Replace("\n", "\\n"));
    }
    shownTexts = shown;
    if (vNew.Count > 0) Debug.Log("host: frame " + f + " shows " + string.Join(" | ", vNew));
  }

  // the mouse moves: frame:mouse:x:y (a keys file: "frame mouse x y"), x and y in screen pixels as
  // Input.mousePosition; its buttons are the keys Mouse0, Mouse1
  static readonly List<(int frame, Vector3 pos)> moves = new List<(int, Vector3)>();

  static void add(List<(int, KeyCode, bool)> presses, string[] part)
  {
    if (part.Length < 3) return;
    if (part[1] == "mouse") moves.Add((int.Parse(part[0]), new Vector3(float.Parse(part[2]), float.Parse(part[3]), 0)));
    else presses.Add((int.Parse(part[0]), Enum.Parse<KeyCode>(part[1]), part[2] == "down"));
  }
}
