/*
 * Carries the offset Align reports through ElementDelta.
 */
namespace XMLPrinter.DOM.Definition
{
	internal class VectorEventArgs
	{
		public readonly Vector delta;
		
		public VectorEventArgs(Vector v)
		{
			delta = v;
		}
	}
}
