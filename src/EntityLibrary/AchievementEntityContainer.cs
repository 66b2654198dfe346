/*
 * Declares an achievement container with no members beyond those of BitSetContainer.
 */
namespace EntityLibrary
{
    public class AchievementEntityContainer : BitSetContainer
    {
        public AchievementEntityContainer()
        {
        }

    }
}
