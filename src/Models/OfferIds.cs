/*
 * Holds offer identifiers as string constants.
 */
namespace Models
{
    public static class OfferIds
    {
		/// <summary>
		/// These are const, so their values are copied into each compiled caller, and changing one
		/// requires rebuilding the referencing code.
		/// </summary>
		public const string FIRST_OFFER =  "1000";
		public const string SECOND_OFFER = "1001";
		public const string THIRD_OFFER = "1002";
		public const string FOURTH_OFFER = "1003";
		/// <summary>
		/// Declaration order does not follow the values: FIFTH_OFFER ("1004") and
		/// BEGINNERS_KIT_OFFER ("1008") are declared further down.
		/// </summary>
		public const string SIXTH_OFFER = "1005";
		public const string SEVENTH_OFFER = "1006";
		public const string EIGHT_OFFER = "1007";
		public const string NINE_OFFER = "1009";
		public const string OFFER_AFTER_LOSE = "1010";
		public const string FIFTH_OFFER = "1004";
		public const string BEGINNERS_KIT_OFFER = "1008";
		public const string GOOD_BEGINNER_SET_OFFER =  "1015";
		public const string SUPER_BEGINNER_SET_OFFER = "1016";
    }
}
