/*
 * Hands out builders: the parameterless Create and the basic level give a BasicBuilder, and any
 * other BuilderLevelEnum value gives an ExtendedBuilder.
 */
namespace Midetec.eCLib.eCLibBuilder
{
    public static class BuilderFactory
    {
        public static IBuilderIntern Create()
        {
            return new BasicBuilder();
        }

        public static IBuilderIntern Create(BuilderLevelEnum builderLevelEnum)
        {
            if (builderLevelEnum == BuilderLevelEnum.basic)
            {
                return new BasicBuilder();
            }
            else
            {
                return new ExtendedBuilder();
            }
        }
    }
}
