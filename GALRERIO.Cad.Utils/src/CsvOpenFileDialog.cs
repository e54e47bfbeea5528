/*
 * Wraps a Windows Forms OpenFileDialog set up for CSV files and picks CSV names that do not clash
 * with existing files. The constructor configures the shared dialog field. ShowDialog returns the
 * chosen path, or an empty string on cancel, and logs it. ForceFileName probes the given path with
 * a "(n).csv" suffix, starting at n = 0, and once a probe exists it rewrites dialog.FileName, so
 * it reads and changes the same dialog state that ShowDialog filled.
 */
using System;
using System.IO;
using System.Windows.Forms;
using GALRERIO.Cad.Utils.Log;

namespace GALRERIO.Cad.Utils;

/// <summary>
/// csv文件对话框基类
/// </summary>
public class CsvOpenFileDialog
{
    /// <summary>
    /// csv文件对话框
    /// </summary>
    public readonly OpenFileDialog dialog;

    /// <summary>
    /// csv文件对话框构造
    /// </summary>
    /// <param name="title"></param>
    public CsvOpenFileDialog(string title)
    {
        // FilterIndex is 1-based, so 1 selects the CSV entry of the translated filter string.
        dialog = new OpenFileDialog();
        // 设置文件类型
        dialog.Filter = I18N.ChineseToCurrentLanguage("表格格式(.csv)|*.CSV|所有文件|*.*");
        // 设置默认文件类型显示顺序
        dialog.FilterIndex = 1;
        // 保存对话框是否记忆上次打开的目录
        dialog.RestoreDirectory = true;
        // 设置对话框标题
        dialog.Title = title;
    }

    /// <summary>
    /// 显示文件对话框
    /// </summary>
    /// <returns></returns>
    public string ShowDialog()
    {
        // Stays empty when the dialog is cancelled, and callers receive that empty value as the
        // result.
        var filePath = "";
        // 点了保存按钮进入
        if (dialog.ShowDialog() == DialogResult.OK) filePath = dialog.FileName.ToString();

        Loggerr.Info("文件名：", filePath);
        Loggerr.Info("文件名：", Path.GetFileNameWithoutExtension(filePath));
        return filePath;
    }

    /// <summary>
    /// 防止文件重名（覆盖）
    /// </summary>
    /// <param name="Path">文件地址</param>
    /// <returns></returns>
    public string ForceFileName(string Path = "")
    {
        // Inside this method Path names the string parameter, which hides System.IO.Path; number
        // is the suffix to probe next, counting up from 0.
        var number = 0;
        while (true)
        {
            // 在上一次名字往后加数字
            if (number != 0)
            {
                // 将上一次的尾部为(数字)的数字去掉（如果有的话）
                var LastNumberBeginIndex = dialog.FileName.LastIndexOf('(');
                var LastNumberEndIndex = dialog.FileName.LastIndexOf(')');
                var LastNumber = 0;
                // Only a name ending in ')' with some '(' has its bracketed number parsed, and on
                // success that number is raised by one; otherwise the suffix falls back to (0).
                if (LastNumberEndIndex == dialog.FileName.Length - 1 && LastNumberBeginIndex > -1)
                    // 如果是最后一个是)并且有(符号就继续
                    // 获取括号里的数字
                    if (int.TryParse(dialog.FileName.Substring(LastNumberBeginIndex + 1,
                            LastNumberEndIndex - LastNumberBeginIndex - 1), out LastNumber)) LastNumber++;

                // 获取数字的字符串
                var result = string.Format("({0})", LastNumber);
                // 处理主名
                var HandledFileName = (LastNumberBeginIndex > -1
                    ? dialog.FileName.Substring(0, LastNumberBeginIndex)
                    : dialog.FileName) + result;
                Loggerr.Info("文件重名,文件名为:", HandledFileName);
                dialog.FileName = HandledFileName;
            }

            // 去掉文件尾部的“.csv”
            var WithoutExtensionFilePath = (Path.EndsWith(".csv", StringComparison.OrdinalIgnoreCase)
                ? Path.Substring(0, Path.Length - 4)
                : Path) + "(" + number + ").csv";
            // Example: for "a.csv", if a(0).csv exists and a(1).csv does not, number reaches 1 and
            // the result is "a(1).csv".
            if (!File.Exists(WithoutExtensionFilePath))
            {
                // When the first probe is free, dialog.FileName is returned unchanged; otherwise
                // the free probe replaces the name rebuilt above.
                if (number != 0) dialog.FileName = WithoutExtensionFilePath;
                break;
            }
            number++;
        }

        // This returns the dialog name, set to the first free probed path once a probed candidate existed.
        return dialog.FileName;
    }
}
