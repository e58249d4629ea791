/*
 * A Zenject installer that registers no bindings.
 */
using Zenject;

public class EmptyInstaller : MonoInstaller
{
	public override void InstallBindings()
	{
	}
}
