/*
 * Thin wrappers over MessageBox that fix the buttons and icon for each kind of message:
 * information, error, warning and question. Each single-argument overload supplies a fixed default
 * caption and forwards to the two-argument form. The Warn and Question variants turn the dialog
 * result into a bool, so callers can branch on the user's choice directly.
 */
using System;
using System.Windows.Forms;
namespace Gallefen.Apps.Taobao
{
    static class Common
    {
        public const int DMTYPE_HAND = 0;
        public const int DMTYPE_REMOTE = 1;

        public const int DMTYPE_REMOTE_LIANZHONG = 0;
       

        public static void ShowMsg(string message)
        {
            // Forwards with the fixed default caption for information messages.
            ShowMsg(message, "提示");
        }

        public static void ShowMsg(string message, string caption)
        {
            MessageBox.Show(message, caption,
                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        public static void ShowError(string message)
        {
            ShowError(message, "错误");
        }

        public static void ShowError(Exception error)
        {
            // Shows only the exception's Message, without its type or stack trace.
            ShowError(error.Message, "错误");
        }

        public static void ShowError(string message, string caption)
        {
            MessageBox.Show(message, caption,
                MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        public static bool ShowWarn(string message)
        {
            return ShowWarn(message, "警告");
        }

        /// <summary>
        /// Returns true only when OK is clicked; Cancel or closing the dialog gives false.
        /// </summary>
        public static bool ShowWarn(string message, string caption)
        {
            return MessageBox.Show(message, caption,
                MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK;
        }

        public static bool ShowQuestion(string message)
        {
            return ShowQuestion(message, "询问");
        }

        /// <summary>
        /// Returns true only for Yes; answering No gives false.
        /// </summary>
        public static bool ShowQuestion(string message, string caption)
        {
            return MessageBox.Show(message, caption,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }
    }
}
