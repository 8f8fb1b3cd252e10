namespace Business.Model
{
    /// <summary>
    /// 公式提取器
    /// single pattern
    /// </summary>
    public class FormulaExtractor
    {
        /// <summary>
        /// 公式提取器实例
        /// </summary>
        private static FormulaExtractor instance;

        /// <summary>
        /// 公式
        /// </summary>
        public string formulaStr;

        /// <summary>
        /// 构造函数-私有
        /// </summary>
        FormulaExtractor()
        {
            this.formulaStr = "";
        }

        /// <summary>
        /// 获取公式提取器-单间模式
        /// </summary>
        /// <returns>公式提取器</returns>
        public static FormulaExtractor GetInstance()
        {
            // This lazy creation has no lock, so two threads calling it at once could each make an
            // instance.
            if (instance == null)
            {
                instance = new FormulaExtractor();
            }
            return instance;
        }

        /// <summary>
        /// 添加公式
        /// 将原文本中包含的公式添加到公式提取器里面
        /// 根据特殊要求按格式修改
        /// </summary>
        /// <param name="formula">文本</param>
        public void AddFormula(string formula)
        {
            // A null or empty formula is skipped, so no blank lines are added.
            if (string.IsNullOrEmpty(formula))
            {
                return;
            }
            // Formulas are separated by newlines, with no newline before the first one.
            if (!string.IsNullOrEmpty(formulaStr))
            {
                formulaStr += "\n";
            }
            formulaStr += formula;
        }
    }
}
