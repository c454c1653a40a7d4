/*
 * Defines a delegate type for handlers that take the sender object and a
 * RenderOptionsChangedEventargs argument.
 */
namespace Norvator.ECConfig.UI.Controls
{
    public delegate void OnRenderOptionsChanged(object sender, RenderOptionsChangedEventargs args);
}
