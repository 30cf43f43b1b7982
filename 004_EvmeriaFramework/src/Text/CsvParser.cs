/*
 * Splits one CSV line into its fields at the commas. A field in double quotes may hold commas,
 * and a doubled quote inside it stands for one quote; the enclosing quotes are not kept.
 */
using System.Collections.Generic;
using System.Text;

namespace Evmeria.Framework.Text
{
    public class CsvParser
    {
        public static string[] Split(string line)
        {
            List<string> fields = new List<string>();
            StringBuilder field = new StringBuilder();
            bool inQuotes = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (inQuotes)
                {
                    if (c != '"')
                        field.Append(c);
                    else if (i + 1 < line.Length && line[i + 1] == '"')
                        field.Append(line[++i]);
                    else
                        inQuotes = false;
                }
                else if (c == '"')
                    inQuotes = true;
                else if (c == ',')
                {
                    fields.Add(field.ToString());
                    field.Length = 0;
                }
                else
                    field.Append(c);
            }
            fields.Add(field.ToString());
            return fields.ToArray();
        }
    }
}
