/*
 * Names four stages: start, in progress, end and error.
 */
using System;
using System.Windows.Forms;
using ObdaRa.utils.UI;
using ObdaRa;
using ObdaRa.Utils;
namespace ObdaRa.utils.UI
{
    public enum States
    {
        Start,
        Progress,
        End,
        Error
    }
}
