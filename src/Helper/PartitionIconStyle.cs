/*
 * Holds an index, a name and an icon count as plain settable properties, with no checks on the
 * values stored.
 */
namespace PrileVex.AM.Rule.Helper
{
	public class PartitionIconStyle
	{
		private int index;
		private string name;
		private int iconCount;

		public int Index
		{
			get { return this.index; }
			set { this.index = value; }
		}

		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		public int IconCount
		{
			get { return this.iconCount; }
			set { this.iconCount = value; }
		}
	}
}
