/*
 * Builds an INI section named "Comments" from an array of comment lines: a "Lines" key with the
 * count, then one "LineN" key per comment, numbered from 1 in array order.
 */
using Ellalin.Metrology.Can.Configuration;
using Ellalin.Metrology.Common;

namespace Ellalin.Metrology.Can.Dcf {
  public sealed class CommentIniSecConverter {
    #region Constructors

    private CommentIniSecConverter() {
    }

    #endregion

    public static IniSection CommentsToIniSec (string[] comments) {
      // Convert comments to a ini section
      // First comment index will be one.
      IniSection commentSection = new IniSection("Comments", string.Empty);
      // The count is written in hex, so twelve comments give "0xC", not "12".
      commentSection.AddKey("Lines", DictionaryEntryConverter.ToString(comments.Length));
      int index = 1;
      foreach (string comment in comments) {
        commentSection.AddKey("Line" + index, comment);
        index++;
      }
      return commentSection;
    }
  }
}
