/*
 * Picks a hit sound and a visual effect from a table indexed by attack type and defense material,
 * and saves that table in a binary config file. DamageSound holds one SoundGroup and one
 * EffectGroup for each pair. play sounds a random clip and returns a random effect prefab. Both
 * group types keep editable lists that are serialized as a version byte, a one-byte count and
 * their entries.
 */
using System.Collections.Generic;
using UnityEngine;
using Talribex.Geometry;
using Talribex.IO;
using Talribex.Editor;
using Talribex.Sound;

public class DamageEffect
{
	public void play(Point pos)
	{
		
	}

	public void write()
	{

	}

	public void read()
	{

	}
}

/// <summary>
/// One effect entry: a resource path and the prefab loaded from that path.
/// </summary>
internal class EffectCell
{
	public string pathName; 
	public UnityEngine.Object prefab;

	public void write(BinWriter io)
	{
		byte version_file = 0;
		io.write(version_file);
		io.write(pathName);		
	}

	public void read(BinReader io)
	{
		byte version_file = 0;
		io.read(out version_file);
		io.read(out pathName);		
		// The prefab is loaded as soon as the path is read, so reading the config also loads every
		// effect asset.
		prefab = AssetPrefabMan.loadPrefab(pathName);
		version_file++;
	}

	public void makeGUI()
	{
		ED_GUI.prefabRPath(ref pathName, ref prefab, 140);
	}
}

internal class EffectGroup
{
	public UnityEngine.Object getRandomPrefab()
	{
		if(vEffectCell.Count == 0)
		{
			return null;
		}
		else
		{
			int random = UnityEngine.Random.Range(0, vEffectCell.Count);
			return vEffectCell[random].prefab;
		}
	}

	List<EffectCell> vEffectCell = new List<EffectCell>();

	/// <summary>
	/// Removes cells with no prefab. The index steps back after each removal so the next cell is
	/// not skipped.
	/// </summary>
	void cleanEmpty()
	{
		for(int x=0; x<vEffectCell.Count; x++)
		{
			if(vEffectCell[x].prefab == null)
			{
				vEffectCell.RemoveAt(x);
				x--;
			}
		}
		
	}

	public void write(BinWriter io)
	{
		// Empty cells are removed first so that the count matches the cells that follow it. The
		// count is stored as a single byte, 0 to 255.
		cleanEmpty();
		byte version_file = 0;
		io.write(version_file);
		byte vPrefabCount =(byte) vEffectCell.Count; 
		io.write(vPrefabCount);
		foreach(EffectCell ec in vEffectCell)
		{
			ec.write(io);
		}
	}
	
	public void read(BinReader io)
	{
		byte version_file = 0;
		io.read(out version_file);

		vEffectCell.Clear();

		for(byte c= io.readByte(); c>0; c--)
		{
			EffectCell ec = new EffectCell();
			ec.read(io);
			vEffectCell.Add(ec);
		}
		
	}


	public void makeGUI()
	{
		if(ED_GUI.Button("新增特效"))
		{
			EffectCell ec = new EffectCell();
			vEffectCell.Add(ec);
		}
	
		foreach(EffectCell ec in vEffectCell)
		{
			ec.makeGUI();
		}

	}
}

public class DamageSound
{
	/// <summary>
	/// Holds the most recently constructed instance. play takes its sound groups from this
	/// instance.
	/// </summary>
	static public DamageSound theOne;
	public static string[] vAtkName = new string[]{"長劍/揮砍","長劍/刺擊","斧頭/揮砍","斧頭/刺擊","小刀/揮砍", "小刀/刺擊", "槌/揮擊", "爪/揮擊", "弓箭", "飛刀", "揮拳", "腳踢", "12", "13", "14", "15", "16", "17", "18", "19"};
	public static string[] vDefName = new string[]{"無", "人體", "布", "皮革","鐵甲A", "骨頭", "木頭", "史萊姆", "鐵甲B", "鐵甲C", "蛆", "雪球", "青蛙", "嬰兒飛蟲", "泥巴"};

	public const int ATK_SWORD_SLASH = 0;
	public const int DEF_HUMAN_BLODY = 1;

	SoundGroup[,] vvSoundGroup;
	EffectGroup[,] vvEffectGroup;


	static int curEditATK = 0;
	static int curEditDEF = 0;

	public DamageSound()
	{
		theOne = this;
		// The table size follows the name arrays: 20 attacks by 15 defenses gives 300 cells of
		// each group type.
		vvSoundGroup = new SoundGroup[vAtkName.Length,vDefName.Length];
		vvEffectGroup = new EffectGroup[vAtkName.Length,vDefName.Length];
		for(int x=0; x<vAtkName.Length; x++)
		{
			for(int y=0; y<vDefName.Length; y++)
			{
				vvSoundGroup[x,y] = new SoundGroup();
				vvEffectGroup[x,y] = new EffectGroup();
			}
		}
	}

 	public UnityEngine.Object getDamageEffectPrefab(int atk, int def)
	{
		return vvEffectGroup[atk,def].getRandomPrefab();
	}

	public UnityEngine.Object getDamageEffectPrefabBlood()
	{
		return vvEffectGroup[ATK_SWORD_SLASH,DEF_HUMAN_BLODY].getRandomPrefab();
	}

	/// <summary>
	/// Out-of-range indices play nothing and return null. Otherwise the result is a random effect
	/// prefab, or null if the pair has no effects.
	/// </summary>
	public UnityEngine.Object play(int atk, int def)
	{
		if(atk < 0) return null;
		if(atk >= vAtkName.Length) return null;
		if(def < 0) return null;
		if(def >= vDefName.Length) return null;
	
		theOne.vvSoundGroup[atk,def].play();
		return vvEffectGroup[atk,def].getRandomPrefab();	
	}

	static string CONFIG_FILE = "Config/damage_sound";
	public void write()
	{
		BinWriter io = File.OpenWriteResource(CONFIG_FILE);

		if(io != null)
		{
			byte version_file = 1;
			io.write(version_file);
			io.write(vAtkName.Length);
			io.write(vDefName.Length);
			// The grid is written with all sound groups first and then all effect groups, row by
			// row. read depends on this order.
			for(int x=0; x<vAtkName.Length; x++)
			{
				for(int y=0; y<vDefName.Length; y++)
				{
					vvSoundGroup[x,y].write(io);
				}
			}
			for(int x=0; x<vAtkName.Length; x++)
			{
				for(int y=0; y<vDefName.Length; y++)
				{
					vvEffectGroup[x,y].write(io);
				}
			}
			io.release();
			File.RefreshUnityProject();
		}
	}
	public void read()
	{
		BinReader io = File.OpenReadResource(CONFIG_FILE);
		if(io != null)
		{
			byte version_file = io.readByte();
			int fileAtk, fileDef;
			io.read(out fileAtk);
			io.read(out fileDef);
			for(int x=0; x<vAtkName.Length; x++)
			{
				for(int y=0; y<vDefName.Length; y++)
				{
					vvSoundGroup[x,y].read(io);
				}
			}
			// Version 0 files hold only sounds, so the effect lists keep their current contents.
			if(version_file >= 1)
			{
				for(int x=0; x<vAtkName.Length; x++)
				{
					for(int y=0; y<vDefName.Length; y++)
					{
						vvEffectGroup[x,y].read(io);
					}
				}
			}
			version_file++;
			io.release();
		}
	}


	public void makeGUI()
	{
		ED_GUI.BeginHorizontal();
		curEditATK = ED_GUI.Popup(curEditATK, vAtkName);
		curEditDEF = ED_GUI.Popup(curEditDEF, vDefName);
		if(ED_GUI.Button("Save"))
		{
			write();
		}
		ED_GUI.EndHorizontal();
		 
		// The edit selection is static, so every instance shows the same pair.
		vvSoundGroup[curEditATK,curEditDEF].makeGUI();

		ED_GUI.Space();
		ED_GUI.Space();
		ED_GUI.Space();
		ED_GUI.Space();

		vvEffectGroup[curEditATK,curEditDEF].makeGUI();
	}
}

/// <summary>
/// Holds clips taken from the SoundClipR pool. read, readOneSoundClip and release return the
/// current clips to the pool before the list is refilled.
/// </summary>
public class SoundGroup
{
	List<SoundClipR> vSoundClip = new List<SoundClipR>();

	public void write(BinWriter io)
	{
		byte version_file = 0;
		io.write(version_file);
		byte vSoundClipCount =(byte) vSoundClip.Count; 
		io.write(vSoundClipCount);
		foreach(SoundClipR scr in vSoundClip)
		{
			scr.write(io);
		}
	}
	
	public void read(BinReader io)
	{
		release();

		byte version_file = 0;
		io.read(out version_file);

		for(byte c= io.readByte(); c>0; c--)
		{
			SoundClipR r = SoundClipR.Query();
			r.read(io);
			vSoundClip.Add(r);
		}
	}

	/// <summary>
	/// Reads a single clip with no version or count byte, and replaces the whole list with it.
	/// </summary>
	public void readOneSoundClip(BinReader io)
	{
		release();
		SoundClipR r = SoundClipR.Query();
		r.read(io);
		vSoundClip.Add(r);
	}

	public void play()
	{
		play(1);
	}
	public void play(float volume)
	{
		if(vSoundClip.Count == 0) return;
		// Random.Range with int bounds excludes the upper bound, so any index from 0 to Count-1
		// can be picked.
		int random = UnityEngine.Random.Range(0, vSoundClip.Count);
		vSoundClip[random].play(volume);
	}

	public void addSound(string filePathName) 
	{
		SoundClipR r = SoundClipR.Query();
		r.load(filePathName);
		vSoundClip.Add(r);
	}
	public void makeGUI()
	{
	}

	public void release()
	{
		for(int x=0; x<vSoundClip.Count; x++)
		{
			SoundClipR.Release(vSoundClip[x]);
		}
		vSoundClip.Clear();
	}

}
