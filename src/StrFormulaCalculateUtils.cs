/*
 * Evaluates arithmetic written inside square brackets, innermost group first, and splices each
 * result back into the text. A group is turned into a comma-separated postfix string by a
 * shunting-yard pass, then reduced with a value stack. Every intermediate result is truncated to
 * an integer.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// 对包含加减乘除、乘方的四则运算工具类
/// 
/// 
/// 使用: var testStr = "[5*3+4-6*4/2-4^2]*2";
///       var testS = StrFormulaCalculateUtils.stringConvor(testStr);
/// 
/// 计算公式，先把需要计算的计算式写在中括号中 然后封装即可。
/// </summary>
public class StrFormulaCalculateUtils
{
    /// <summary>
    /// 字符串转换，处理非法的+、-符号
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string stringConvor(string str)
    {

        //第一次，匹配到 a--b 或者 +- 或者 -+
        str = str.Replace("--", "+");
        // Sign pairs are collapsed once before evaluation; for example, 5--3 becomes 5+3 and 5+-3
        // becomes 5-3.
        str = str.Replace("+-", "-");
        str = str.Replace("-+", "-");

        while (str.IndexOf('[') > -1)
        {
            //找到计算式
            int indexEnd = str.IndexOf(']');
            int indexStart = str.LastIndexOf('[', indexEnd);
            string formulaStr = str.Substring(indexStart, indexEnd - indexStart + 1);
            //计算式计算
            string formulaResult = calculate(formulaStr);
            // A negative result with another '[' earlier in the text is wrapped as (0-n) so the
            // outer pass reads a subtraction. For example, [[1-4]*2] becomes [(0-3)*2], which
            // yields -6.
            if (formulaResult.StartsWith("-") && str.IndexOf('[') < indexStart)
            {
                formulaResult = "(0" + formulaResult + ")";
            }
            //结果替换
            str = str.Replace(formulaStr, formulaResult);
        }
        return str;
    }

    /// <summary>
    /// 计算表达式
    /// </summary>
    /// <param name="formula"></param>
    /// <returns></returns>
    private static string calculate(string formula)
    {
        formula = formula.Replace('[', ' ');
        formula = formula.Replace(']', ' ');
        formula = formula.Trim();
        // If a letter appears, an error is logged and the text is spliced back unevaluated, with
        // brackets turned to spaces and trimmed. The brackets still disappear, so the loop keeps
        // progressing.
        if (Regex.IsMatch(formula, "[A-Za-z]"))
        {
            Utils_Log.LogError("含有字母，有属性名称错误:" + formula);
        }
        else
        {
            formula = RNPToValue(MidToRPN(formula));
        }


        return formula;
    }

    /// <summary>
    /// 得到后 缀结果
    /// </summary>
    /// <param name="rnpStr"></param>
    /// <returns></returns>
    private static string RNPToValue(string rnpStr)
    {
        // The postfix string ends with a comma, so the last split element is empty and the loop
        // stops before it.
        string[] rnpStrs = rnpStr.Split(',');
        Stack<string> valueStack = new Stack<string>();

        for (int i = 0; i < rnpStrs.Length - 1; i++)
        {
            // Numbers are pushed. An operator pops two values, and since arguments evaluate left
            // to right, the first pop is the right operand.
            if (isNum(rnpStrs[i]))
            {
                //数字
                valueStack.Push(rnpStrs[i]);
            }
            else if (isOp(rnpStrs[i]))
            {
                //运算符 + - * / ^
                string result = calValue(rnpStrs[i], valueStack.Pop(), valueStack.Pop()).ToString();
                valueStack.Push(result);
            }
        }
        return valueStack.Pop();
    }

    /// <summary>
    /// Operator priorities, filled on first use by conparaOpPriority. Higher values bind tighter,
    /// and parentheses get 100.
    /// </summary>
    private static Dictionary<string, int> opDic = new Dictionary<string, int>();

    private static bool DoesOpDicInit = false;
    /// <summary>
    /// 初始化操作符并设置优先级
    /// </summary>
    private static void OpDicInit()
    {
        opDic.Add("+", 1);
        opDic.Add("-", 1);
        opDic.Add("*", 2);
        opDic.Add("/", 2);
        opDic.Add("^", 3);
        opDic.Add("SIN", 4);
        opDic.Add("COS", 4);
        opDic.Add("TAN", 4);
        opDic.Add("SQRT", 4);
        opDic.Add("(", 100);
        opDic.Add(")", 100);
        DoesOpDicInit = true;
    }

    /// <summary>
    /// 比较两个操作符的优先级
    /// </summary>
    /// <param name="op1"></param>
    /// <param name="op2"></param>
    /// <returns></returns>
    private static int conparaOpPriority(string op1, string op2)
    {
        if (!DoesOpDicInit) OpDicInit();
        int result = 0;
        // Returns 1, 0 or -1 as op1 ranks above, equal to or below op2. An operator missing from
        // opDic throws KeyNotFoundException.
        if (opDic[op1] > opDic[op2])
        {
            result = 1;
        }
        else if (opDic[op1] < opDic[op2])
        {
            result = -1;
        }
        else
        {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// 具体操作符计算
    /// </summary>
    /// <param name="op"></param>
    /// <param name="val1"></param>
    /// <param name="val2"></param>
    /// <returns></returns>
    private static int calValue(string op, string val1, string val2)
    {
        // The float result is truncated toward zero on return, so 7/2 yields 3. Division by zero
        // leaves 0.
        float result = 0f;
        switch (op)
        {
            case "+":
                result = Convert.ToSingle(val2) + Convert.ToSingle(val1);
                break;
            case "-":
                result = Convert.ToSingle(val2) - Convert.ToSingle(val1);
                break;
            case "*":
                result = Convert.ToSingle(val2) * Convert.ToSingle(val1);
                break;
            case "/":
                if (Convert.ToSingle(val1) != 0)
                {
                    result = Convert.ToSingle(val2) / Convert.ToSingle(val1);
                }
                break;
            case "^":
                result = (int)Math.Pow(double.Parse(val2), double.Parse(val1));
                break;
            default:
                break;
        }
        return (int)result;
    }

    private static bool isOp(string str)
    {
        bool isOperator = false;
        switch (str)
        {
            case "+":
            case "-":
            case "*":
            case "/":
            case "^":
            case "(":
            case ")":
                isOperator = true;
                break;

            default:
                break;
        }
        return isOperator;
    }

    private static bool isNum(string str)
    {
        // Accepts digit strings, including the empty string, and decimals such as 2.5. A leading
        // minus sign is not accepted.
        return Regex.IsMatch(str, "^[0-9]*$") || Regex.IsMatch(str, "^\\d+(\\.\\d+)?$");//float类型
    }

    private static string MidToRPN(string tmp)
    {
        // 这里会产生空的 \n
        string RPNStr = string.Empty;
        // Surrounding each operator and parenthesis with newlines lets Split separate tokens.
        // Empty tokens that remain are skipped below.
        tmp = tmp.Replace("+", "\n+\n");
        tmp = tmp.Replace("-", "\n-\n");
        tmp = tmp.Replace("*", "\n*\n");
        tmp = tmp.Replace("/", "\n/\n");
        tmp = tmp.Replace("(", "\n(\n");
        tmp = tmp.Replace(")", "\n)\n");
        tmp = tmp.Replace("^", "\n^\n");

        tmp = tmp.Replace("\n\n", "\n");
        string[] RNPs = tmp.Split('\n');
        Stack<string> stack = new Stack<string>();
        for (int i = 0; i < RNPs.Length; i++)
        {
            // 跳过空的值
            if (string.IsNullOrEmpty(RNPs[i]))
            {
                continue;
            }
            if (isNum(RNPs[i]))
            {
                RPNStr = RPNStr + RNPs[i] + ",";
            }
            else if (RNPs[i].Equals("("))
            {

                stack.Push(RNPs[i]);
            }
            else if (RNPs[i].Equals(")"))
            {
                // Operators are emitted until the matching '(' is reached, and the '(' is then
                // discarded. An unmatched ')' empties the stack, and Peek throws
                // InvalidOperationException.
                while (stack.Peek() != "(")
                {
                    RPNStr = RPNStr + stack.Pop() + ",";
                }
                stack.Pop();
            }
            else if (isOp(RNPs[i]))
            {
                // Stacked operators of equal or higher priority are emitted first, so equal
                // priorities group left to right. For example, 2^3^2 is (2^3)^2 = 64, and 5*3+4
                // becomes 5,3,*,4,+,.
                while (stack.Count > 0 && conparaOpPriority(RNPs[i], stack.Peek()) < 1 && stack.Peek() != "(")
                {
                    RPNStr = RPNStr + stack.Pop() + ",";
                }

                stack.Push(RNPs[i]);
            }


        }

        // Leftover operators are appended. Every token, including the last, is followed by a
        // comma.
        while (stack.Count > 0)
        {
            RPNStr = RPNStr + stack.Pop() + ',';
        }
        return RPNStr;

    }
}
