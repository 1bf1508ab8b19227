using System.Collections;
/***************************************************************
	
	Block.cs : element level blocks

*****************************************************************/
namespace MellaTix
{

	//--- element level structures
	public  struct AssBlock
	{
		/// <summary>
		/// Set true only when the element text is exactly "True"; any other text gives false.
		/// </summary>
		public bool bEnabled;
		public bool bAuto;
		public int iTarget;
		public int iCeiling;
		public int iStrength;
	}

	public  struct ContrastBlock
	{
		public bool bEnabled;
		public int iIndex;
	}

	//--- top-level control file structure
	public  struct ControlFile
	{
		public string version;
		/// <summary>
		/// Holds boxed PictureBlock values in file order; reading an element needs a cast back to
		/// PictureBlock.
		/// </summary>
		public ArrayList PictureList;
	}
	
}//end namespace
