/*
 * Lets an object apply a Theme, or be marked exempt from theming.
 */
namespace Norvator.Common.UI.Themes
{
    public interface IThemeable
	{
		void ApplyTheme(Theme theme);

		bool ThemeExempt {get;set;}
	}
}
