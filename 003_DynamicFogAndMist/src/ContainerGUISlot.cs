/*
 * Represents one clickable cell of an on-screen container. It records which container owns it and
 * its index there, shows a copy of an item stack through a GUIItemStack child it creates, tracks
 * hover state, and passes left and right clicks back to GUIContainer.OnSlotClicked with its index.
 * Setup rebuilds the display, while SetupLite only rebinds the owner and index.
 */
using EConsole;
using UnityEngine;
using UnityEngine.EventSystems;

public class ContainerGUISlot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    [HideInInspector]
    public GUIContainer container;

    [HideInInspector]
    public int containerID;

    [HideInInspector]
    public ItemStack content;

    [HideInInspector]
    public GUIItemStack uiStack;

    [HideInInspector]
    public bool isOver;

    public void Setup(GUIContainer par1, int par2, ItemStack par3)
    {
        this.container = par1;
        this.containerID = par2;

        // A second child is treated as the stack display from an earlier Setup, so it is destroyed
        // and both references cleared before a new one is made; the first child is kept.
        if (this.transform.childCount > 1)
        {
            Destroy(this.transform.GetChild(1).gameObject);
            this.uiStack = null;
            this.content = null;
        }

        if (par3 != null)
        {
            // The slot keeps its own copy, while the display below is given the caller's stack.
            this.content = par3.CopyStack();

            GameObject stackObject = Instantiate(Resources.Load<GameObject>("UI ItemStack"));
            this.uiStack = (stackObject.GetComponent<GUIItemStack>());
            this.uiStack.transform.SetParent(this.transform);
            this.uiStack.transform.position = this.transform.position;
            this.uiStack.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
            this.uiStack.gameObject.SetActive(true);
            this.uiStack.SetDisplayed(par3);
        }
    }

    public virtual void OnItemStackHeld(ItemStack par1)
    {
    }

    public void SetupLite(GUIContainer par1, int par2)
    {
        this.container = par1;
        this.containerID = par2;
    }

    public void OnPointerEnter(PointerEventData par1)
    {
        this.isOver = true;
    }

    public void OnPointerExit(PointerEventData par1)
    {
        this.isOver = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left) //left is take
        {
            this.container.OnSlotClicked(this.containerID, true);
        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
            this.container.OnSlotClicked(this.containerID, false);
        }
    }
}
