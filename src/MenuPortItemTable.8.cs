// PLACEHOLDER: signatures only, to be written.
public partial class MenuPortItemTable
{
	public class bq
	{
		public MonsterNamePlate[] list;
		public MonsterMarkList mlist;
		public void tb(short code) { }
		public void td(short code) { }
	}
}
