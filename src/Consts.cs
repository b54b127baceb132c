using util;

public class Consts
{
    // The player's own house, where the nest can be used.
    public const Global.ViewMode DOG_HOUSE_MODE = Global.ViewMode.viewModeUser;
}
