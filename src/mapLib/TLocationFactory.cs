/*
 * Zenject factory creating a TLocation from a map, a level id and a bonus-level flag.
 */
using Zenject;

namespace mapLib
{
	public class TLocationFactory:PlaceholderFactory<TMap, int, bool, TLocation>
	{}
}
