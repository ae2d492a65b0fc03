/*
 * Response shape: a numeric code, a message, an integer data value and a list of Associated
 * entries.
 */
using System.Collections.Generic;

namespace MeldeTia
{
    public class TransAssciates
    {
        public TransAssciates()
        {
        }

        public int codigo { get; set; }
        public string mensaje { get; set; }
        public int data { get; set; }
        public List<Associated> associated { get; set; }
    }
}
