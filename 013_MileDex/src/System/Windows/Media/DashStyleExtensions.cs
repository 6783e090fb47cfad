/*
 * Writes a dash style as space-separated invariant-culture numbers, the dash lengths followed by
 * the offset. Dashes 2 and 1.5 with offset 0 give "2 1.5 0".
 */
namespace System.Windows.Media
{
    public static class DashStyleExtensions
    {
      

        public static string AsText(this DashStyle dashStyle)
        {
            var strBuilder = new System.Text.StringBuilder();
            foreach (var dash in dashStyle.Dashes)
            {
                strBuilder.Append(dash.ToString(Globalization.CultureInfo.InvariantCulture));
                strBuilder.Append(" ");
            }
            strBuilder.Append(dashStyle.Offset.ToString(Globalization.CultureInfo.InvariantCulture));
            return strBuilder.ToString();

        }
    }
}
