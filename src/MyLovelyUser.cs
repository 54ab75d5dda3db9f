/*
 * Holds one user number in an ObscuredInt; the empty constructor leaves it zero.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class MyLovelyUser
{
		private ObscuredInt _uNo;

		public int uNo {
				get { return _uNo; }
				set { _uNo = value; }
		}

		public MyLovelyUser ()
		{
				
		}

		public MyLovelyUser (int newuNo)
		{
				uNo = newuNo;
		}
}
