/*
 * Shows one collect goal in the icon area. Initialize turns the goal's entity into a renderable,
 * matchable entity and keeps the amount label in step with GoalChanged. The first non-null
 * GameObject assigned to the renderable is moved under goalPrefabLocation. It is optionally
 * swapped for a custom icon, shrunk when too big, and has its spreadable meshes built, and later
 * assignments are ignored.
 */
using UnityEngine;
using ECS;
using System.Collections.Generic;

public class CollectGoalIcon : MonoBehaviour
{
    [SerializeField]
    private UIElement goalPrefabLocation;

    [SerializeField]
    private UILabel amountLabel;

    private CollectGoal goal;

    /// <summary>
    /// Scratch buffers shared by every icon for GetComponentsInChildren, cleared before each use.
    /// </summary>
    private static readonly List<SpreadableMesh> spreadableMeshes = new List<SpreadableMesh>();
    private static readonly List<UIElement> uiElements = new List<UIElement>();

    private GameObject customIcon;

    public void Initialize(CollectGoal goal)
    {
        this.goal = goal;

        var goalEntity = goal.Entity;

        // Add a renderable component
        var renderable = goalEntity.AddComponent<Renderable>();
        // The prefab to render comes from the entity's Identifiable id, so the entity must already
        // carry that component.
        renderable.PrefabId = goal.Entity.GetComponent<Identifiable>().Id;
        renderable.GameObjectChanged += OnGameObjectChanged;

        goalEntity.AddComponent<Transform2d>();

        var matchable = goalEntity.AddComponent<Matchable>();
        matchable.GroupSize = 1;

        //add a health comp to avoid pooling
        var health = goalEntity.AddComponent<Health>();
        health.Hitpoints = 1;

        // The handler captures goal and ignores its argument. The label is also set once right
        // away so it is correct before any change.
        goal.GoalChanged += (g) =>
        {
            UpdateLabel(goal.AmountLeft);
        };
        UpdateLabel(goal.AmountLeft);
    }

    private void ReparentGameObjectToGoalLocation(GameObject go)
    {
        go.SetLayerRecursively(this.gameObject.layer);
        go.transform.parent = goalPrefabLocation.transform;
        go.transform.position = goalPrefabLocation.transform.position;
        go.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// A null GameObject keeps the subscription, so a later assignment is still handled.
    /// </summary>
    private void OnGameObjectChanged(Renderable renderable)
    {
        if(renderable.GameObject == null)
        {
            //can be destroyed and set to null without firing a method above
            return;
        }

        ReparentGameObjectToGoalLocation(renderable.GameObject);

        // Only get the first game object being set
        renderable.GameObjectChanged -= OnGameObjectChanged;

        //create a custom icon visual
        var customIconComp = renderable.GameObject.GetComponent<CollectGoalCustomIcon>();
        // The rendered object is hidden and a custom icon instance takes its place, with its
        // visual components bound to the same entity.
        if (customIconComp != null)
        {
            renderable.GameObject.SetActive(false);
            customIcon = GameObject.Instantiate(customIconComp.customIconPrefab);
            var visualComponents = customIcon.GetComponents<IVisualComponent>();
            for( int i = 0; i < visualComponents.Length; i++)
            {
                visualComponents[i].Create(renderable.Entity);
            }
            ReparentGameObjectToGoalLocation(customIcon);
        }

        // Scale the game object if it is too big
        uiElements.Clear();
        renderable.GameObject.GetComponentsInChildren<UIElement>(uiElements);
        // Any UI element larger than 150 in either dimension halves the renderable's scale and
        // offsets it by -25 on x and y. The search stops at the first such element.
        if (uiElements.Count > 0)
        {
            bool doScale = false;
            for (int i = 0; i < uiElements.Count; i++)
            {
                var uiElement = uiElements[i];
                if(uiElement.Size.x > 150 || uiElement.Size.y > 150)
                {
                    doScale = true;
                    break;
                }
            }
            if(doScale)
            {
                renderable.Transform.localScale = 0.5f * Vector3.one;
                renderable.Transform.localPosition += new Vector3(-25,-25,0);
            }
        }

        spreadableMeshes.Clear();
        renderable.GameObject.GetComponentsInChildren<SpreadableMesh>(spreadableMeshes);
        for (int i = 0; i < spreadableMeshes.Count; i++)
        {
            spreadableMeshes[i].BuildMesh(15);
        }

        // Update the transform2d position
        renderable.Entity.GetComponent<Transform2d>().Position = renderable.GameObject.transform.localPosition;
    }

    /// <summary>
    /// Only the custom icon and its visual components are released here.
    /// </summary>
    public void Destroy()
    {
        if(customIcon != null)
        {
            var visualComponents = customIcon.GetComponents<IVisualComponent>();
            for (int i = 0; i < visualComponents.Length; i++)
            {
                visualComponents[i].Destroy();
            }
            GameObject.Destroy(customIcon);
            customIcon = null;
        }
    }

    public CollectGoal Goal
    {
        get { return goal; }
    }

    public void UpdateLabel(int amountLeft)
    {
        amountLabel.text = amountLeft.ToString();
    }
}
