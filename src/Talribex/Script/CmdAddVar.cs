/*
 * Script command that adds a step to a numeric variable and clamps the result. GetVarFloat reads
 * the current value from a quest table, the shared table or the caller's local table. preWork adds
 * and clamps the value, then CmdSetVar.SetVar writes the sum back as a string before execution
 * moves on to nextCmd.
 */
#define MOD1
using System;
using Talribex.Editor;
using Talribex.Geometry;
using Talribex.IO;
using UnityEngine;

namespace Talribex.Script
{
  public class CmdAddVar : ScriptCmd
  {
    /// <summary>
    /// Parameter 0 is the variable name, and parameters 1, 2 and 3 are the step, minimum and
    /// maximum, which preWork and getInfo read back by index.
    /// </summary>
    public CmdAddVar()
    {
      addParamStr( "變數" );
      addParamFloat( 1 );
      addParamFloat( 0 );
      addParamFloat( 2 );
    }

    public override Point getBoxSize()
    {
      return new Point( 140, 20 );
    }

    /// <summary>
    /// Lookup order is the quest variable (for a dotted name whose quest exists), then the shared
    /// table, then the local table; a name found in none of them yields 0. A dotted name whose
    /// quest is missing falls through and is looked up whole in the other tables.
    /// </summary>
    public static float GetVarFloat( string varName, VarTable localVT )
    {
      // varName 是不是 Quest.varName 的格式
      string[] vName = varName.ToString().Split( '.' );
      if( vName.Length > 1 )
      {
        Quest quest = ScriptVM.questTable.getQuest( vName[0] );
        if( quest != null )
        {
          return quest.varTable.getVarFloat( vName[1] );
        }
      }

      // 當成是全域變數來用
      if ( ScriptVM.shareVT.hasVar( varName ) )
      {
        return ScriptVM.shareVT.getVarFloat( varName );
      }

      // 找看看是不是局部變數
      if ( (localVT != null) && localVT.hasVar( varName ) )
      {
        return localVT.getVarFloat( varName );
      }

      return 0f;
    }

    public override void preWork( ScriptEvent se, VarTable localVT )
    {
      string varName = getParamStr( 0 );
      float value = GetVarFloat( varName, localVT );
      float toAdd = getParamFloat( 1 );
      float min   = getParamFloat( 2 );
      float max   = getParamFloat( 3 );
      // Min is checked before max. With the defaults (step 1, range 0 to 2), a value of 2 becomes
      // 3 and is clamped to 2; if min exceeds max, max wins.
      value += toAdd;
      if( value < min )
      {
        value = min;
      }
      if( value > max )
      {
        value = max;
      }
      CmdSetVar.SetVar( varName, value.ToString(), localVT );
      se.beginCmd( nextCmd, localVT );
    }

    public override void work( ScriptEvent se, VarTable localVT )
    {
    }

    public override string getInfo()
    {
      float toAdd = getParamFloat( 1 );
      if( toAdd >= 0 )
      {
        return getParamStr( 0 ) + " + " + toAdd;
      }
      else
      {
        return getParamStr( 0 ) + " - " + (-toAdd);
      }
    }

    public override void write( BinWriter io )
    {
      base.write( io );
      Byte ver = 0;
      io.write( ver );
    }

    public override void read( BinReader io )
    {
      base.read( io );
      Byte ver;
      io.read( out ver );
    }
  }
}
