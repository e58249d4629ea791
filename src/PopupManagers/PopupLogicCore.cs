/*
 * Base class that gives popup logic one shared PopupActors bundle.
 */
namespace PopupManagers
{
public class PopupLogicCore
    {
        internal PopupActors _logicActors;

        public PopupLogicCore(PopupActors logicActors)
        {
            _logicActors = logicActors;
        }
    }
}
