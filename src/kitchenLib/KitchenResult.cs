/*
 * Plain result record for a finished kitchen session, with no behavior of its own.
 */
using System;
using mapLib;
using itemsLib;

namespace kitchenLib
{
    public class KitchenResult
    {
        public const String	RESULT_WIN = 				"RESULT_WIN";
        public const String	RESULT_LOSE = 				"RESULT_LOSE";
        public const String	RESULT_EXIT = 				"RESULT_EXIT";
        public const String	RESULT_REPLAY = 			"RESULT_REPLAY";
        public const String RESULT_NEED_ITEM =         "RESULT_NEED_ITEM";

        public const String RESULT_WIN_AND_GO_TO_NEXT =        "RESULT_WIN_AND_GO_TO_NEXT";

        public const String EXIT_FROM_LEVEL =	"EXIT_FROM_LEVEL";

        public const String LOTTERY =			"LOTTERY";

        /// <summary>
        /// Meant to hold one of the string constants above.
        /// </summary>
        public String 			type;
        public TMap				map;
        public TLocation		loc;
        public int				gold;
        public int				stars;
        public bool				firstTime;
        public int				addKeys;
        public int              oldStarsCount;
        public ItemData         needItemData;
        public int				tournamentCount;
        /// <summary>
        /// Starts true for every new instance unless set otherwise.
        /// </summary>
        public bool             checkEssentialDish = true;
    }
}
