/*
 * Builds and drives a vertically scrolling list of house floors on a tk2d scrollable area,
 * recycling a fixed pool of floor objects as the user scrolls. Start first decides which house to
 * show. For the second house it makes sure the asset bundle is loaded, either from a static field
 * or from a cached download, and only then calls InitScrollableTree. Initialization clones the
 * floor prefab into a pool of three or four transforms, places an optional basement below the
 * floors and sets the item count. UpdateListGraphics reruns on every scroll and moves transforms
 * between the cached and unused lists so only visible floors are active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tree;
using State;
using Assets.Scripts.Domain;
using Gamelogic.Extensions;
using MeldeFen.TK2DEasyBinding.MonoView;
using UnityEngine;
using UnityEngine.Networking;

public class TreeController : My_tk2dUIBaseDemoController {
	/// <summary>
	/// Raised by OnInitialized at the end of InitScrollableTree. This can be several frames after
	/// Start when the second house's bundle loads asynchronously.
	/// </summary>
	public event Action InitializedEvent;

	/// <summary>
	/// Per-row record for allItems. This class reads only the list's Count, so the randomized
	/// fields set in SetItemCount are not read here.
	/// </summary>
	private class ItemDef {
		public string name = string.Empty;
		public int score = 10;
		public int time = 200;
		public Color color = Color.white;
	}

	/// <summary>
	/// Template for a floor. InitScrollableTree detaches and hides it, and the rows on screen are
	/// clones of a clone of it.
	/// </summary>
	public tk2dUILayout prefabItem;
	public tk2dUILayout basementItem;

	/// <summary>
	/// Both heights come from layout bounds. basementStride stays 0 when there is no basementItem,
	/// so the content length then counts floors only.
	/// </summary>
	private float itemStride, basementStride;
 
	// Scrollable area
	public tk2dUIScrollableArea scrollableArea;
	/// <summary>
	/// One entry per floor. Its Count sets the content length and bounds the visible range.
	/// </summary>
	private List<ItemDef> allItems = new List<ItemDef>();

	// Content item cache
	private List<Transform> cachedContentItems = new List<Transform>();
	/// <summary>
	/// Cached plus unused transforms always total maxVisibleItems, because transforms only move
	/// between these two lists after initialization.
	/// </summary>
	private List<Transform> unusedContentItems = new List<Transform>();
	/// <summary>
	/// Row index of cachedContentItems[0]; the cached transforms cover consecutive rows from here.
	/// -1 means nothing is cached.
	/// </summary>
	private int firstCachedItem = -1;

	// List interface
	public tk2dTextMesh numItemsTextMesh;
	private Transform basement;
	private int maxVisibleItems;
	/// <summary>
	/// Static so a loaded bundle outlives this controller; LoadDLCs reuses it instead of loading
	/// again.
	/// </summary>
	public static AssetBundle tree2Bundle;
	/// <summary>
	/// Set outside this class. When true, LoadDLCs shows the switch button but does not move the
	/// save to the second house.
	/// </summary>
	public static bool FROM_OTHER_TREE = false;
	private static Action callback = null;

	/// <summary>
	/// Part indices passed to FloorController.Init for pool slot i; the array used depends on the
	/// pool size.
	/// </summary>
	int[] partsOrder_3maxVisible = new int[] { 1, 0, 2 };
	int[] partsOrder_4maxVisible = new int[] { 1, 0, 2, 3 };

	/// <summary>
	/// Pairs with OnDisable, so a disabled list stops reacting to scrolls.
	/// </summary>
	void OnEnable() {
		scrollableArea.OnScroll += OnScroll;
	}
	
	void OnDisable() {
		scrollableArea.OnScroll -= OnScroll;
	}

	void Start() {
		// Runs before LoadDLCs, so its cache checks already see the cleared cache.
		if (StateHolder.Instance.DevSettings.forceClearCache) {
			Caching.ClearCache();
		}
		LoadDLCs(InitScrollableTree);
	}

	void InitScrollableTree() {
		// Detaching and hiding the template keeps it out of the scroll content.
		prefabItem.transform.parent = null;
		DoSetActive(prefabItem.transform, false);
		
		if (basementItem != null) {
			basementItem.transform.parent = null;
			DoSetActive(basementItem.transform, false);

			basementStride = (basementItem.GetMaxBounds() - basementItem.GetMinBounds()).y;
		}
		
		
		itemStride = (prefabItem.GetMaxBounds() - prefabItem.GetMinBounds()).y;
		
		// Must run before maxVisibleItems is computed, because it can enlarge VisibleAreaLength.
		OptimizeForLongScreens();
		
		// Example: a visible length of 1000 with a stride of 400 gives ceil(2.5) + 1 = 4; a length
		// of 500 gives ceil(1.25) + 1 = 3.
		maxVisibleItems = Mathf.CeilToInt(scrollableArea.VisibleAreaLength / itemStride) + 1;
		// Prevent pop-in issues where list item is instantiated but its transform has not been set
		// correctly. This will cause one-frame flashes when using 2 visible items and momentum based scroll
		maxVisibleItems = Mathf.Clamp(maxVisibleItems, 3, 4);
		
		float start = 0;
		// The basement starts hidden at the content origin and is moved below the last floor once
		// the item count is known.
		if (basementItem != null) {
			var basement = Instantiate(basementItem);
			basement.transform.parent = scrollableArea.contentContainer.transform;
			basement.transform.localPosition = new Vector3(start, 0, 0);
			DoSetActive(basement.transform, false);
			this.basement = basement.transform;
			start += basementStride;
		}

		// This working copy gets one RoomHanlder child per floor name under Trunk/Hole, so every
		// pool clone made from it below carries the same holders.
		var item = Instantiate(prefabItem);
		Transform holes = item.transform.Find("Trunk/Hole");
		foreach(string floorPref in RoomHanlder.CurrentTree.FLOORS.Reverse()) {
			GameObject wall = new GameObject(floorPref);
			wall.AddComponent<RoomHanlder>();
			wall.transform.parent = holes;
			wall.transform.localPosition = new Vector3(0, 0, 0.01f);
		}
		// With three slots the clones get parts 1, 0, 2; with four they get 1, 0, 2, 3.
		int[] currentParts = maxVisibleItems == 3 ? partsOrder_3maxVisible : partsOrder_4maxVisible;
		for (int i = 0; i < maxVisibleItems; ++i) {
			var instance = Instantiate(item);
			instance.transform.parent = scrollableArea.contentContainer.transform;
			instance.transform.localPosition = new Vector3(start, 0, 0);
			instance.transform.name = i.ToString();
			instance.transform.GetComponent<FloorController>().Init(currentParts[i], maxVisibleItems);
			
			DoSetActive(instance.transform, false);
			// Every clone enters the unused pool hidden. UpdateListGraphics later positions and
			// activates it.
			unusedContentItems.Add(instance.transform);

			start += itemStride;
		}
		
		// This first UpdateListGraphics pass sets ContentLength and fills the visible rows.
		// Setting Value to 1 afterwards puts the view at the far end of the content.
		SetItemCount(RoomHanlder.CurrentTree.FLOORS.Length);
		scrollableArea.Value = 1f;
		if (basement != null) {
			DoSetActive(basement, true);
			// With nine floors the basement lands at y = -9 * itemStride, directly after the last
			// floor row at -8 * itemStride.
			basement.localPosition = new Vector3(0,-allItems.Count * itemStride, 0);
		}
		
		OnInitialized();
	}

	/// <summary>
	/// The first house needs as many blackies and open floors as it has floors. The check also
	/// requires every quest recorded, the last quest done, and the first room fully fixed.
	/// </summary>
	public static bool IsReadyToStartTree2() {
		JsonTreeState treeState = StateHolder.Instance.Save.GetTreeState(0);
		string firstRoom = TreeDescriptors.Trees[0].FLOORS[0];
		// The && chain short-circuits, so the last-quest lookup and the first-room lookup run only
		// after the count checks pass.
		return treeState.Blackies.Count == TreeDescriptors.Trees[0].FLOORS.Length &&
		treeState.FloorStates.Keys.Count == TreeDescriptors.Trees[0].FLOORS.Length &&
		treeState.QuestStates.Count == Tree.Tasks.Quests.AllQuests.Count &&
		treeState.QuestStates.TryGetValue(Tree.Tasks.Quests.AllQuests.Last().Key, out var lastProgress) && lastProgress >= Tree.Tasks.Quests.AllQuests.Last().Defs.Count &&
		treeState.FloorStates[firstRoom].Fixed.Count == StateHolder.Instance.Index.GetFloorSizeByKey(firstRoom);
	}

	void LoadDLCs(Action callback) {
		// The switch button starts hidden. It is shown only when the second house is ready or the
		// player came from the other house.
		TreeView.Instance.Tree2Button.gameObject.SetActive(false);
		JsonTreeState treeState = StateHolder.Instance.Save.GetTreeState(0);
		string firstRoom = TreeDescriptors.Trees[0].FLOORS[0];
		// Readiness moves the save to the second house unless the player arrived from the other
		// house; in that case the stored choice is kept.
		if (!FROM_OTHER_TREE && IsReadyToStartTree2()) {
			StateHolder.Instance.Save.CurrentTree = 1;
			TreeView.Instance.Tree2Button.gameObject.SetActive(true);
		}
		if (FROM_OTHER_TREE) {
			TreeView.Instance.Tree2Button.gameObject.SetActive(true);
		}

		// Each branch below calls callback once, either directly or after the cached bundle has
		// loaded.
		if (StateHolder.Instance.Save.CurrentTree != 1) {
			callback();
		} else {
			if (tree2Bundle != null) {
				LoadRoomsFromBundle();
				callback();
			} else if (Tree.DLC.DLCBehaviour.IsDLCAvailable("tree2")) {
				if (Tree.DLC.DLCBehaviour.IsVersionCached("tree2")) {
					// The fade covers the asynchronous load. The bundle is stored in the static
					// field before rooms are instantiated, and FadeOut runs after the list is
					// built.
					Fx.Fader.Instance.FadeInOut(() => {
						StartCoroutine(TreeView.GetCachedAssetBundle("tree2", www => {
							tree2Bundle = DownloadHandlerAssetBundle.GetContent(www);
							LoadRoomsFromBundle();
							callback();
							Fx.Fader.Instance.FadeOut();
						}));
					}, 0.001f, true);
				} else {
					// With no cached version, the save falls back to the first house and builds
					// it. It then shows the new-data prompt with ChangeTree as its follow-up.
					StateHolder.Instance.Save.CurrentTree = 0;
					callback();
					print("no cached DLC");
					TreeView.ShowNewDataMessage("tree2", TreeView.ChangeTree);
				}
			} else {
				// With the DLC unavailable, the save falls back to the first house.
				StateHolder.Instance.Save.CurrentTree = 0;
				callback();
			}
		}
	}

	void LoadRoomsFromBundle() {
		// Instantiates every GameObject asset in the bundle; no references to the instances are
		// kept here.
		foreach (var node in tree2Bundle.LoadAllAssets<GameObject>()) {
			Instantiate(node);
		}
	}

	void OptimizeForLongScreens() {
		// 0.5625 is 9/16. A 1080x2400 screen has aspect 0.45, which gives 1.25, so the visible
		// length and the area's y offset grow by 25%. Screens as wide as 9:16 or wider are left
		// unchanged.
		float screenRatio = 0.5625f / (Screen.width * 1f / Screen.height);
		if (screenRatio > 1) {
			scrollableArea.VisibleAreaLength *= screenRatio;
			scrollableArea.transform.SetLocalY(scrollableArea.transform.localPosition.y * screenRatio);
		}
	}
	
	void CustomizeListObject(Transform contentRoot, int itemId) {
		// Rows stack downward: row 0 sits at y 0 and row 3 at -3 * itemStride.
		contentRoot.localPosition = new Vector3(0, -itemId * itemStride, 0);
		contentRoot.GetComponent<FloorController>().Customize(itemId, allItems.Count);
	}
	
	void SetItemCount(int numItems) {
		// Shrinking drops entries from the end; growing appends randomized ones.
		if (numItems < allItems.Count) {
			allItems.RemoveRange(numItems, allItems.Count - numItems);
		} else {
			for (int i = allItems.Count; i < numItems; ++i) {
				string[] names1 = { "Ba", "Po", "Re", "Zu", "Meh", "Ra'", "B'k", "Adam", "Ben", "George" };
				string[] names2 = { "Hoopler", "Hysleria", "Yeinydd", "Nekmit", "Novanoid", "Toog1t", "Yboiveth", "Resaix", "Voquev",
					"Yimello", "Oleald", "Digikiki", "Nocobot", "Morath", "Toximble", "Rodrup", "Chillaid", "Brewtine", "Surogou",
					"Winooze", "Hendassa", "Ekcle", "Noelind", "Animepolis", "Tupress", "Jeren", "Yoffa", "Acaer" };
				string title = string.Format("[{0}] {1} {2}", 
				                             i, 
				                             names1[UnityEngine.Random.Range(0, names1.Length)],
				                             names2[UnityEngine.Random.Range(0, names2.Length)]);
				Color color =  new Color32((byte)UnityEngine.Random.Range(192, 255), 
				                           (byte)UnityEngine.Random.Range(192, 255), 
				                           (byte)UnityEngine.Random.Range(192, 255), 
				                           255);
				ItemDef itemDef = new ItemDef();
				itemDef.name = title;
				itemDef.color = color;
				// Integer Random.Range excludes the upper bound: time is 10..999, the score
				// multiplier is 0..29, and each color channel is 192..254.
				itemDef.time = UnityEngine.Random.Range(10, 1000);
				// This uses integer division, so a time of 120 with a multiplier of 15 gives 1800
				// / 60 = 30.
				itemDef.score = itemDef.time * UnityEngine.Random.Range(0, 30) / 60;
				allItems.Add(itemDef);
			}
		}

		// Refreshes the content length and the visible rows for the new count before the label is
		// updated.
		UpdateListGraphics();
		
		numItemsTextMesh.text = "COUNT: " + numItems;
	}
	
	void OnScroll(tk2dUIScrollableArea scrollableArea) {
		UpdateListGraphics();
	}
	
	public float GetOffset(int n) {
		// Maps row n to a scroll Value that sits half a row before row n starts. With a stride of
		// 400, content of 3900 and a visible length of 1200, n = 3 gives (1200 - 200) / 2700 ≈
		// 0.37.
		return (n * itemStride - itemStride * 0.5f) / (scrollableArea.ContentLength - scrollableArea.VisibleAreaLength);
	}
	private void UpdateListGraphics() {
		// Converts the normalized Value back to pixels. Example: Value 0.5 with content of 3900
		// and a visible length of 1200 gives 1350, so firstVisibleItem = floor(1350 / 400) = 3.
		float pixelsScrolled = scrollableArea.Value * (scrollableArea.ContentLength - scrollableArea.VisibleAreaLength);
		int firstVisibleItem = Mathf.FloorToInt(pixelsScrolled / itemStride);
		// Includes the basement height so the basement below the last floor can scroll into view.
		float dataContentLength = allItems.Count * itemStride + basementStride;
		
		// Update the content length if we instantiated it
		if (!Mathf.Approximately(dataContentLength, scrollableArea.ContentLength)) {
			if (dataContentLength < scrollableArea.VisibleAreaLength) {
				// We don't have enough content now, reset scroll values
				// to a top aligned state.
				scrollableArea.Value = 0;
				
				// Release all cached items
				for (int i = 0; i < cachedContentItems.Count; ++i) {
					DoSetActive(cachedContentItems[i], false);
					unusedContentItems.Add(cachedContentItems[i]);
				}
				
				cachedContentItems.Clear();
				firstCachedItem = -1;
				firstVisibleItem = 0;
			}
			
			scrollableArea.ContentLength = dataContentLength;
			
			// Make sure the data dimension isn't zero, otherwise
			// we get a divide by zero.
			if (scrollableArea.ContentLength > 0) {
				// Recomputes Value from the old pixel offset so the view stays on the same rows
				// after ContentLength changes.
				scrollableArea.Value = pixelsScrolled / (scrollableArea.ContentLength - scrollableArea.VisibleAreaLength);
			}
		}
		
		// Calculate visible range based on content dimensions rather
		// than the actual data dimensions.
		int lastVisibleItem = Mathf.Min(firstVisibleItem + maxVisibleItems, allItems.Count);
		
		// Remove items from the head of the cached range
		while (firstCachedItem >= 0  &&
		       firstCachedItem < firstVisibleItem) {
			// firstCachedItem advances together with each head removal, so it keeps naming the row
			// of cachedContentItems[0].
			firstCachedItem++;
			DoSetActive(cachedContentItems[0], false);
			unusedContentItems.Add(cachedContentItems[0]);
			cachedContentItems.RemoveAt(0);
			
			if (cachedContentItems.Count == 0) {
				// An emptied cache resets to -1, so the fill branch below rebuilds it from
				// firstVisibleItem.
				firstCachedItem = -1;
			}
		}
		
		// Remove items from the tail of the cached range
		while (firstCachedItem >= 0  &&
		       firstCachedItem + cachedContentItems.Count > lastVisibleItem) {
			DoSetActive(cachedContentItems[cachedContentItems.Count-1], false);
			unusedContentItems.Add(cachedContentItems[cachedContentItems.Count-1]);
			cachedContentItems.RemoveAt(cachedContentItems.Count-1);
			
			if (cachedContentItems.Count == 0) {
				firstCachedItem = -1;
			}
		}
		
		// Trimming runs before any adding so freed transforms return to the pool first. The
		// visible range spans at most maxVisibleItems rows and the pool totals maxVisibleItems, so
		// GetNextUnusedItem always has a transform to give.
		if (firstCachedItem < 0) {
			// Fill items starting from the first visible
			firstCachedItem = firstVisibleItem;
			int lastCachedItem = Mathf.Min(firstCachedItem + maxVisibleItems, allItems.Count);
			
			for (int i = firstCachedItem; i < lastCachedItem; ++i) {
				Transform contentRoot = GetNextUnusedItem();
				cachedContentItems.Add(contentRoot);
				CustomizeListObject(contentRoot, i);
				DoSetActive(contentRoot, true);
			}
		}else {
			// Add new items from the head
			while (firstCachedItem > firstVisibleItem) {
				// Decrementing first means each new head transform is customized for the row it
				// now represents.
				--firstCachedItem;
				Transform contentRoot = GetNextUnusedItem();
				cachedContentItems.Insert(0, contentRoot);
				CustomizeListObject(contentRoot, firstCachedItem);
				DoSetActive(contentRoot, true);
			}
			
			// Add new items from the tail
			while (firstCachedItem + cachedContentItems.Count < lastVisibleItem) {
				Transform contentRoot = GetNextUnusedItem();
				// The new tail row index is computed before Add, while Count still excludes the
				// new row.
				CustomizeListObject(contentRoot, firstCachedItem + cachedContentItems.Count);
				cachedContentItems.Add(contentRoot);
				DoSetActive(contentRoot, true);
			}
		}
	}

	Transform GetNextUnusedItem() { 
		// With four slots the pool hands out the most recently released transform; with three it
		// hands out the oldest.
		if (maxVisibleItems > 3) {
			Transform item = unusedContentItems[unusedContentItems.Count - 1];
			unusedContentItems.RemoveAt(unusedContentItems.Count - 1);
			return item;
		} else {
			Transform item = unusedContentItems[0];
			unusedContentItems.RemoveAt(0);
			return item;
		}
	}

	/// <summary>
	/// Copying the delegate to a local before the null check means a handler removed in between
	/// cannot cause a null call.
	/// </summary>
	protected virtual void OnInitialized() { 
		var handler = this.InitializedEvent;
		if (handler != null) handler();
	}
}
