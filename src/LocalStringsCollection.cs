/*
 * Indexes localized strings by Constant; adding a duplicate key throws.
 */
using System.Collections.ObjectModel;

public class LocalStringsCollection : KeyedCollection<string, LocalString>
{
   protected override string GetKeyForItem(LocalString item)
   {
      return item.Constant;
   }
}
