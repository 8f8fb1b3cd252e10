/*
 * Plain data holder for an update notice, with all five values kept as strings, including force.
 */
using System;

namespace Business.Enum
{
	public class UpdateInformation
	{
        public string state { get; set; }
        public string edition { get; set; }
        public string content { get; set; }
        public string force { get; set; }
        public string url { get; set; }
	}
}
