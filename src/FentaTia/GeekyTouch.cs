namespace FentaTia.GeekyTouch
{
	public class GeekyTouch
	{
		/// <summary>The answer to a touch; the scripts only name it in using aliases.</summary>
		public class TouchResponse
		{
		}
	}
}
