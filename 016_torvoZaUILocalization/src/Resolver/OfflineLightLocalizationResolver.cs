/*
 * Takes the default resolver's object names and prefixes each with "OfflineLight.", both for the
 * list built from a tree and for a single property; localization names stay unchanged.
 */
using System;
using torvoZa.UI.Localization.Persistence;

namespace torvoZa.UI.Localization.Resolver
{
  public class OfflineLightLocalizationResolver : DefaultLocalizationResolver {
    


    public override string[] GetLocalizationObjects(LocalizationTree tree) {
      String[] result = base.GetLocalizationObjects(tree);
      for(int i = 0; i < result.Length; i++) {
        result[i] = "OfflineLight." + result[i];
      }

      return result;
    }

    public override string GetLocalizationObject(LocalizableProperty property) {
      return "OfflineLight." + base.GetLocalizationObject(property);
    }
  }
}
