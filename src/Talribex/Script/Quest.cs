/*
 * Quests are named variable tables held by QuestTable, the store that script commands reach
 * through Quest.var names. There are two formats. write and read carry every quest's name and full
 * table. writeSave and readSave carry only variable state, matched to existing quests by list
 * position, so save data must be read into a table loaded with the same quests in the same order.
 * makeGUI is the editor panel for adding, renaming and editing quests.
 */
using System;
using System.Collections.Generic;
using Talribex.Geometry;
using Talribex.IO;
using Talribex.Editor;
using UnityEngine;

namespace Talribex.Script
{
  // 每一支 Quest, 就是一個 VarTable 的集合而已
  // 可能以 Array 或者是 vector or list 來實作
  public class Quest
  {
    public String name = "?";
    public VarTable varTable = new VarTable();

    public Quest()
    {
      // Runs at construction, so quests created by read and by the editor's add button both get
      // it.
      varTable.setQuestVar();
    }

    public void makeGUI()
    {
      varTable.makeGUI( true );
    }

    public void reset()
    {
      varTable.reset();
    }

    public void write( BinWriter io )
    {
      Byte ver = 0;
      io.write( ver );
      io.write( name );
      varTable.write( io );
    }

    public void read( BinReader io )
    {
      // The version byte is read but not checked; version 0 is the only layout written.
      Byte ver = io.readByte();
      io.read( out name );
      varTable.read( io );
    }

    /// <summary>
    /// The name is not saved, so save data identifies a quest only by its position.
    /// </summary>
    public void writeSave( BinWriter io )
    {
      Byte ver = 0;
      io.write( ver );
      varTable.writeSave( io );
    }

    public void readSave( BinReader io )
    {
      Byte ver = io.readByte();
      varTable.readSave( io );
    }
  }

  public class QuestTable
  {
    public List<Quest> vQuest = new List<Quest>();
    public QuestTable()
    {
    }

    public void resetQuest( string name )
    {
      Quest quest = getQuest( name );
      if( quest != null )
      {
        quest.reset();
      }
    }

    /// <summary>
    /// Linear search by exact name: with duplicate names the first wins, and no match returns null,
    /// which every caller in these files checks.
    /// </summary>
    public Quest getQuest( string name )
    {
      foreach( Quest quest in vQuest )
      {
        if( quest.name == name )
        {
          return quest;
        }
      }
      return null;
    }

    public void reset()
    {
      foreach ( Quest quest in vQuest )
      {
        quest.reset();
      }
    }

    /// <summary>
    /// Resets every quest except those whose names appear in the given array.
    /// </summary>
    public void resetExclusive( string[] vExclusiveQuestName )
    {
      foreach ( Quest quest in vQuest )
      {
        bool bIgnore = false;
        for( int i=0; i<vExclusiveQuestName.Length; i++ )
        {
          if( quest.name == vExclusiveQuestName[i] )
          {
            bIgnore = true;
            break;
          }
        }
        if( bIgnore )
        {
          continue;
        }
        quest.reset();
      }
    }

    public void write( BinWriter io )
    {
      Byte header = 0;
      io.write( header );
      // The count is written as a 16-bit value.
      Int16 cnt = (Int16)vQuest.Count;
      io.write( cnt );
      foreach( Quest quest in vQuest )
      {
        quest.write( io );
      }
    }

    public void read( BinReader io )
    {
      Byte header = io.readByte();
      Int16 cnt = io.readShort();
      // Existing quests are discarded and replaced by the ones read.
      vQuest.Clear();
      while( cnt > 0 )
      {
        cnt--;
        Quest quest = new Quest();
        quest.read( io );
        vQuest.Add( quest );
      }
      header++;
    }

    public void writeSave( BinWriter io )
    {
      Byte header = 0;
      io.write( header );
      Int16 cnt = (Int16)vQuest.Count;
      io.write( cnt );
      foreach( Quest quest in vQuest )
      {
        quest.writeSave( io );
      }
    }

    public void readSave( BinReader io )
    {
      Byte header = io.readByte();
      Int16 cnt = io.readShort();
      // Entries are applied by index to quests already in the list.
      for( int i=0; i<cnt; i++ )
      {
        if( i < vQuest.Count )
        {
          Quest quest = vQuest[i];
          quest.readSave( io );
        }
      }
      header++;
    }

    int    curQuestOffset = 0;
    public void makeGUI()
    {
      ED_GUI.BeginHorizontal();

      if( ED_GUI.Button( "新增", 80 ) )
      {
        Quest quest = new Quest();
        vQuest.Add( quest );
      }

      if( ED_GUI.Button( "Save", 80 ) )
      {
        // Save hands off to the game's writeEditor call.
        Night.Game.theOne.writeEditor();
      }

      ED_GUI.EndHorizontal();
      
      ED_GUI.BeginHorizontal();
      
      String[] vQuestName = new string[vQuest.Count];
      for( int i=0; i<vQuestName.Length; i++ )
      {
        vQuestName[i] = i.ToString() + " : " + vQuest[i].name;
      }
      // Entries are labeled index : name. The bound checks below cover an empty list, where offset
      // 0 is not less than 0.
      curQuestOffset = ED_GUI.Popup( curQuestOffset, vQuestName );
      if( curQuestOffset < vQuestName.Length )
      {
        vQuest[curQuestOffset].name = ED_GUI.TextField( vQuest[curQuestOffset].name );
      }

      ED_GUI.EndHorizontal();

      if( curQuestOffset < vQuestName.Length )
      {
        vQuest[curQuestOffset].makeGUI();
      }
    }





  }
}
