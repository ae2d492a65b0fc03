/*
 * Response envelope with a numeric code, a message and a typed payload.
 */
using System;

namespace MeldeTia
{
    public class OperResult<T>
    {
        public OperResult()
        {
        }

		public Int32 codigo { get; set; }
		public String mensaje { get; set; }
		public T data { get; set; }
    }
}
