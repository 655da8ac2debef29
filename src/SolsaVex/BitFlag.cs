/*
 * Keeps one int as a set of bit flags: Add ORs bits in, Remove clears them with AND-NOT, and
 * IsContain tests them with AND.
 */
namespace SolsaVex {
	public class BitFlag {
		private int flag = new int();
		
		public int Get()
		{
			return flag;
		}
		
		public void Set(int _flag)
		{
			flag = _flag;
		}
		
		public void Add(int _flag){
			
			flag = flag | _flag;
		}
		
		public void Remove(int _flag){
			
			flag = flag & ~_flag;
		}
		
		public bool IsContain(int _flag){
			// True if any bit of the mask is set, not all of them; for example, flag 0b0101 with
			// mask 0b0110 gives true.
			return ((flag & _flag) != 0);
		}
		
		public bool IsEqual(int _flag){
			return (flag == _flag);
		}
	}
}
