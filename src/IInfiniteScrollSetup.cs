/*
 * Callback pair for a scroll list: one after item setup, one per item refresh.
 */
using UnityEngine;
public interface IInfiniteScrollSetup
{
    void OnPostSetupItems();
    void OnUpdateItem(int itemCount, GameObject obj);
}
