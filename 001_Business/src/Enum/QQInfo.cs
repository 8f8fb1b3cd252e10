/*
 * Plain data holder of one integer and three string values, with no behaviour.
 */
using System;

namespace Business.Enum
{
	public class QQInfo
	{
        public int num { get; set; }
        public string url { get; set; }
        public string qq { get; set; }
        public string edition { get; set; }
	}
}
