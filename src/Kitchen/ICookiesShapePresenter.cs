/*
 * Presenter handling a shape press that carries its prodId, and a close press.
 */
namespace Kitchen
{
	public interface ICookiesShapePresenter : Engine.IWindowPresenter
	{
		void shapePressed(int prodId);
		void closePressed();
	}
}
