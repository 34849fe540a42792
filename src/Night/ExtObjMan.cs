////////////////////////////////////////////////////////////////////////////////
namespace Night
{
	public abstract class ExtObj
	{
		public abstract bool isEnd();
		public abstract void work(float timePass);
		public abstract void release();
	}

	//如果用程式產生一些額外的眼睛看得到
	//但打的到之物件,必須將它加入此Manager中
	//否則會遇到記憶體流失的問題
	public class ExtObjMan
	{
		/// <summary>
		/// This is set only by the constructor, so ReleaseAll throws a NullReferenceException
		/// unless an instance was created first.
		/// </summary>
		public static ExtObjMan theOne;

		private System.Collections.Generic.List<ExtObj> vExtObj =
					new System.Collections.Generic.List<ExtObj>();

		public ExtObjMan()
		{
			theOne = this; 
		}

		public void add( ExtObj eo )
		{
			vExtObj.Add(eo);
		}

		public static void ReleaseAll()
		{
			theOne.onChangeStage();
		}

		/// <summary>
		/// Every held object is released, ended or not, and then the list is emptied.
		/// </summary>
		public void onChangeStage()
		{
			for (int i = 0; i < vExtObj.Count; i++)
			{
				vExtObj[i].release();
			}

			vExtObj.Clear();	
		}

		public void work(float timePass)
		{
			for (int i = 0; i < vExtObj.Count; i++)
			{
				vExtObj[i].work(timePass);

				// An object that reports its end is released on the same tick it ends. The index
				// is stepped back so the shifted entry is still processed.
				if (vExtObj[i].isEnd())
				{
					vExtObj[i].release();
					vExtObj.RemoveAt(i);
					i--;
				}

			}
		}

	}//end of class 
}//namespace Night
