/*
 * String constants for achievements, one per named field, each value being the field name
 * uppercased with the prefix ACHIEVEMENT_ID_ added in front. Being const, every value is copied
 * into the code that reads it at compile time, so a change here takes effect elsewhere only after
 * the dependent code is rebuilt. The members are grouped under a static class, so they are reached
 * through the class name and no instance exists.
 */
namespace constants {
	public static class gpg  {
		public const string achievement_adventure_time = "ACHIEVEMENT_ID_ADVENTURE_TIME";
		public const string achievement_toy_dogs_are_not_toys_mkay = "ACHIEVEMENT_ID_TOY_DOGS_ARE_NOT_TOYS_MKAY";
		public const string achievement_coins_for_awesomness_part_i = "ACHIEVEMENT_ID_COINS_FOR_AWESOMNESS_PART_I";
		public const string achievement_molosseries_of_love = "ACHIEVEMENT_ID_MOLOSSERIES_OF_LOVE";
		public const string achievement_adventure_time_part_ii = "ACHIEVEMENT_ID_ADVENTURE_TIME_PART_II";
		public const string achievement_buy_your_next_feeder = "ACHIEVEMENT_ID_BUY_YOUR_NEXT_FEEDER";
		public const string achievement_growing_labrador = "ACHIEVEMENT_ID_GROWING_LABRADOR";
		public const string achievement_welcome_to_the_family = "ACHIEVEMENT_ID_WELCOME_TO_THE_FAMILY";
		public const string achievement_caring = "ACHIEVEMENT_ID_CARING";
		public const string achievement_the_perfect_love_story = "ACHIEVEMENT_ID_THE_PERFECT_LOVE_STORY";
	}
}
