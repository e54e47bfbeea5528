/*
 * Wraps a Windows Forms SaveFileDialog set up with a translated CSV filter and an optional default
 * file name. ShowDialog returns the chosen path, or an empty string when the dialog is not
 * confirmed with OK, and logs both the dialog's name and the final result.
 */
using System.Windows.Forms;
using GALRERIO.Cad.Utils.Log;

namespace GALRERIO.Cad.Utils;

/// <summary>
/// 保存csv文件对话框基类
/// </summary>
public class CsvSaveFileDialog
{
    /// <summary>
    /// csv文件对话框
    /// </summary>
    public readonly SaveFileDialog dialog;

    /// <summary>
    /// 保存csv文件对话框构造
    /// </summary>
    /// <param name="RoomData"></param>
    public CsvSaveFileDialog(string RoomData = "")
    {
        // The constructor argument becomes the name shown in the dialog when it opens.
        dialog = new SaveFileDialog();
        // 设置文件类型
        dialog.Filter = I18N.ChineseToCurrentLanguage("表格格式(.csv)|*.CSV|所有文件|*.*");
        // 设置默认文件类型显示顺序
        dialog.FilterIndex = 1;
        // 保存对话框是否记忆上次打开的目录
        dialog.RestoreDirectory = true;
        // 设置默认文件名
        dialog.FileName = RoomData;
    }

    /// <summary>
    /// 显示文件对话框
    /// </summary>
    /// <returns></returns>
    public string ShowDialog()
    {
        // The empty value is returned as is when the user does not confirm.
        var filePath = "";
        // 点了保存按钮进入
        if (dialog.ShowDialog() == DialogResult.OK)
        {
            Loggerr.Info("文件名返回:", dialog.FileName);
            filePath = dialog.FileName.ToString();
        }

        Loggerr.Info("文件名：", filePath);
        return filePath;
    }
}
