/*
 * Identifies an event type by its lowercased name, with Ident set to the string hash of that name.
 * Names that differ only in case therefore map to the same type. The < and > operators compare by
 * Ident.
 */
namespace thisGame
{
	public class EventType
	{
		private int mIdent;
		private string mIdentStr;
		
		public EventType(string identStr)
		{
			mIdentStr = identStr.ToLower();
			mIdent = HashName(identStr);
		}
		
		public int Ident
		{
			get
			{
				return mIdent;
			}
		}
		
		public string IdentStr
		{
			get
			{
				return mIdentStr;
			}
		}
		
		public static int HashName(string identStr)
		{
			return identStr.ToLower().GetHashCode();
		}
		
		
		public static bool operator < ( EventType a, EventType b )
		{
            return a.Ident < b.Ident;
        }
        
		public static bool operator > ( EventType a, EventType b)
		{
            return a.Ident > b.Ident;
        }
	}
}
