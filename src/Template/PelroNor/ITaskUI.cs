/*
 * Contract for a task's UI: bound to a TaskManager and a parent transform, loaded with a task data
 * set, then advanced question by question and cleared with Erase.
 */
using UnityEngine;
using UnityEngine.UI;
using Template.Helpers;

namespace Template.PelroNor
{
    public interface ITaskUI
    {
        void Init(TaskManager taskManager, Transform parentTransform);
        void InitData(TaskGenericType taskDataSet, params object[] parameters);
        void CreateNextQuestion();
        void ShowPanel(bool enable);
        void AnswerClicked(params object[] parameters);
        void Erase();
    }
}
