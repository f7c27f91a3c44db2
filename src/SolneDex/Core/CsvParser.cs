/*
 * Splits CSV text into rows of fields. ReadCSVfile loads a TextAsset from Resources and normalises
 * line endings to \n. ReadCSV then calls ParseCSVline repeatedly, which moves a shared index
 * through the text one row at a time, and AddCSVtoken cuts out each field, strips its surrounding
 * quotes and collapses doubled quotes. Inside quotes, separators and newlines are kept as part of
 * the field.
 */
using System.Collections.Generic;
using UnityEngine;
//CVS 数据解析工具
namespace SolneDex.Core
{
    public class CsvParser
    {
        public static char CSV_Separator = ',';

        //读取文件全部文本
        public static string ReadCSVfile(string Path)
        {
            string FullText = string.Empty;

            // A missing asset gives an empty string rather than null.
            UnityEngine.TextAsset csvFile = UnityEngine.Resources.Load<UnityEngine.TextAsset>(Path);
            if (csvFile != null)
            {
                FullText = csvFile.text;
            }
            //假如有读取asset 资源

            FullText = FullText.Replace("\r\n", "\n");//把回车换行 替换成 换行
            FullText = FullText.Replace("\r", "\n");

            return FullText;
        }

        //判断数组是否有指定字符串 原型： ArrayContains(string MainText, string[] texts)
        public static bool ArrayContains(string MainText, params string[] texts) {
            int i = 0;
            int Length = texts.Length;

            // Case-insensitive substring test that is true if any of texts occurs in MainText.
            // Example: "Hello" contains "ELL"; an empty texts array gives false.
            while (i < Length) {
                if (MainText.IndexOf(texts[i],System.StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return true;
                }
                i++;
            }
            return false;
        }


        //返回csv数据指定行={[字段一，字段二...]}
        //Text为文本字符串,Separator区分符
        public static List<string[]> ReadCSV(string Text, char Separator = ',')
        {
            int Index = 0;
            List<string[]> ReadStringList = new List<string[]>();

            // ParseCSVline never returns null, so the loop ends when Index reaches the end of the
            // text.
            while(Index< Text.Length)
            {
                string[] Fields = ParseCSVline(Text, ref Index, Separator);
                if (Fields == null)
                {
                    break;
                }
                ReadStringList.Add(Fields);
            }
            return ReadStringList;
        }


        //从在Line上切分开始到Separator结束分割后的结果保存在Fields中
        //Line 为某一行的数据,返回该行已被切割的 数据
        private static string[] ParseCSVline(string Line, ref int iStart, char Separator)
        {
            List<string> SplitBackString = new List<string>();//返回符合的字符串切块合集
            int LineLength = Line.Length;
            int WordStart = iStart;//左指针
            bool IsInQuotes = false;

            while (iStart < LineLength)//文件没有切割完
            {
                char cValue = Line[iStart];//Value 左下标引用
                //双引号情况下：考虑",   ",双引两内容
                if (IsInQuotes)
                {
                    // A quote followed by a non-quote or by the end of the text closes the quotes.
                    // A pair "" skips both characters and stays inside. A triple """ closes and
                    // skips all three. Example: in "a""b" the pair is skipped and the last quote
                    // closes the field.
                    if (cValue == '"')
                    {
                        if (iStart + 1 >= LineLength || Line[iStart + 1] != '"')//假如双引号 不处在已最后位置 或者 双引后的字符不是双引，把双引置为false
                        {
                            IsInQuotes = false;//Quotes

                        }//假如双引后的字符不是双引
                        else if (iStart + 2 < LineLength && Line[iStart + 2] == '"') 
                        {//iStart+1处于最后一位 否则iStart+2肯定有1位且，字符为双引
                            IsInQuotes = false;
                            iStart += 2;
                        }
                        else//这种构造却有点搞人 ""abcd 
                        {
                            iStart++;
                        }
                    }
                }
                //处在双引号外情况下
                else if (cValue == '\n'|| cValue == Separator) {

                    AddCSVtoken(ref SplitBackString, ref Line, iStart, ref WordStart);

                    if (cValue == '\n') 
                    {
                        iStart++;
                        break;
                    }
                }
                //进入双引范围:这里虽然是双引情况，但以前还是 非双引的状态，iStart 为双引左下标
                else if (cValue == '"') 
                {
                    IsInQuotes = true;
                }

                iStart++;
            }

            // Adds the final field when the text ends without a newline. Text ending right after a
            // separator adds no empty last field, because the index equals WordStart.
            if (iStart > WordStart)//Start为Separator,WordStart,0均可，当包含双引类型为“，”时，比如最后第二行倒数第二字段，两者均发生遍历，虽然双引情况下不进行Add操作，但这里应该需要判断下此时切割是否出错了。。。
                //其实这里想避免读取多于赋值
            {
                AddCSVtoken(ref SplitBackString, ref Line, iStart, ref WordStart);
            }

            return SplitBackString.ToArray();
        }

        //list列表中动态添加子串内容
        private static void AddCSVtoken(ref List<string> list, ref string Line, int iEnd, ref int iWordStart) {
            //将Line 此时起始处到结尾出的内容组成的子字符串，去掉"" 然后所有连续双引换成单个双引，最后添加至list中

            string Substring = Line.Substring(iWordStart, iEnd - iWordStart);
            // Moves the start past the separator or newline that ended this field.
            iWordStart = iEnd + 1;

            //连续两个双引，处在双引范围内，"\"\""切换到单引模式，其他位置""引组件结束
            //处理一下1""""2这种没规则的数据解析。
            //不考虑 一个双引单独出现的清空
            //出现双连续双引时，此时的字符串自动转成->"""""  =  1""""2
            // cut off flanking quotes "xxx" "" 或者只有一个双引的是空字符
            if (Substring.Length > 1 && Substring[0] == '"' && Substring[Substring.Length - 1] == '"')
            {
                Substring = Substring.Substring(1, Substring.Length - 2);
            }
            Substring = Substring.Replace("\"\"", "\"");
            list.Add(Substring);
        }



    }
}
