// Stand-in for the Magic UI library (Crownwood.Magic.Common): the shared appearance enums.
namespace Crownwood.Magic.Common
{
	public enum Direction
	{
		Horizontal,
		Vertical
	}

	public enum VisualStyle
	{
		IDE,
		Plain
	}
}
