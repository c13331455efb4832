/*
 * Implements a paged, recycling scroll list in Unity UI: a fixed pool of item views sits in a
 * content RectTransform, and as the content moves, views that leave one side jump to the other and
 * are reloaded with the next or previous sid from the list. Inits sizes the views from the
 * viewport, builds optional page markers and resets every index. Update then drives UpdateScroll
 * each frame, which recycles views, follows the pointer while DragScroll(true) is active, and
 * turns a released swipe into a ShiftGroup call. ShiftGroup moves to a group through the
 * TranslateGroup coroutine, guarded by _isScrollMove so one move runs at a time, and keeps the
 * arrow buttons and page markers in step. Positions along the scroll axis are read as x when
 * horizontal and y when vertical throughout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ScrollView : MonoBehaviour
{
    /// <summary>
    /// Arrow buttons for the previous and next group; Inits and ShiftGroup show or hide them from
    /// the current group index.
    /// </summary>
    [SerializeField] private GameObject _scrollButtonPreviousShift;
    [SerializeField] private GameObject _scrollButtonNextShift;

    /// <summary>
    /// When true and there is more than one group, Inits builds page markers under
    /// _scrollPagesGrid; Inits switches it off if the template or the grid is missing.
    /// </summary>
    public bool _IsScrollPagesEnable = false;
    [SerializeField] private GameObject _scrollPageItem;
    [SerializeField] private Transform _scrollPagesGrid;

    /// <summary>
    /// Page markers made by the last Inits; each call destroys and rebuilds them.
    /// </summary>
    [SerializeField] private GameObject[] _scrollPageItems = null;
    int _scrollPageMaxCount = 0;
    /// <summary>
    /// _firstPage and _lastPage bound the window of group indices the markers cover;
    /// SelectCurrentPage slides this window when there are more groups than markers.
    /// </summary>
    [SerializeField] private int _firstPage = 0;
    [SerializeField] private int _lastPage = 0;
    [SerializeField] private ScrollDirection _scrollDirection = ScrollDirection.Horisontal;//направление
    [SerializeField] private GameObject _scrollItemPrefab;//заготовка элемента

    /// <summary>
    /// Sids loaded into the item views; ItemReload treats sid 0 as "hide the view", which is why
    /// Inits(int) numbers from 1.
    /// </summary>
    List<int> _sidList;

    [SerializeField] private RectTransform _scrollView;//размеры скрола
    int _itemCount;//кол-во элементов скрола
    [SerializeField] private int _groupCount;//кол-во групп
    /// <summary>
    /// -1 means no marker has been highlighted yet; SelectCurrentPage skips window sliding in that
    /// state.
    /// </summary>
    int _currentPage = -1;
    float _scrolViewSize = 844.0f;//ширина скрола
    float _scrollGroupSize = 844.0f;//ширина группы
    [SerializeField] private int _scrollCountItemInGroup = 4;//кол-во элементов в группе
    [SerializeField] public float _scrollSpaseBetwenItem = 10.0f;//растояние между элементами
    [SerializeField] private RectTransform _scrollContentField;
    /// <summary>
    /// Pool of item views reused for the whole list; only the first _scrollItemPrefabsActive are
    /// used, and Inits reads sizeDelta from element 0, so the array needs at least one entry.
    /// </summary>
    [SerializeField] public RectTransform[] _scrollItemPrefabs;//образцы
    float _scrollItemSize = 211.0f;//ширина элемента
    int _scrollItemPrefabsActive=0;//кол-во проинициализированных образцов
    /// <summary>
    /// Rate for TranslateGroup: the Lerp factor per second in smooth mode, and, times 600, the
    /// speed in units per second in fast mode, so 0.1 gives 60 units per second.
    /// </summary>
    [SerializeField] private float _scrollElastic = 0.1f;
    IScrollItem[] _itemHolders;//ссылки на интерфейсы прототипов
    [SerializeField] private bool _isScrollMove = false;//находится ли скрол в движении
    [SerializeField] private bool _isSwipe = false;//определение направления жеста
    private SwipeDirection _swipe = SwipeDirection.Default;
    [SerializeField] private int _currentGroupIndex = 0;//номер текущей группы
    /// <summary>
    /// _itemIndexPrevious and _itemIndexNext are list indices just before the first and just after
    /// the last loaded view; ItemIndexChange reads one and shifts both by one each time a view
    /// wraps.
    /// </summary>
    [SerializeField] private int _itemIndexPrevious = 0;
    [SerializeField] private int _itemIndexNext = 0;
    [SerializeField] private Vector2 _mousePostitionPrevious;//предыдущая позиция мыши
    [SerializeField] private float _contentPositionPrevious;//предыдущая позиция контента
    float _currentContentPosition;//текущая позиция контента
    [SerializeField] private bool _dragScroll = false;//перетаскивание скрола
   
    public bool dragScroll
    {
        get
        {
            return _dragScroll;
        }
    }


    /// <summary>
    /// Pointer coordinate along the scroll axis at the last drag step, set by DragScroll and
    /// refreshed each frame while dragging.
    /// </summary>
    float MousePositionToDrag;

    private void Awake()
    {
        // If either arrow is unassigned, one empty child object is made and assigned to both, so
        // the SetActive calls in Inits and ShiftGroup have a target.
        if (_scrollButtonNextShift == null || _scrollButtonPreviousShift == null)
        {
            Debug.Log(string.Format("[{0}]Error:нет ссылок на стрелки в {1}...", GetType(), gameObject.name));
            GameObject arrowFix = new GameObject("arrowFix");
            arrowFix.transform.parent = transform;
            _scrollButtonPreviousShift = _scrollButtonNextShift =  arrowFix ;
        }
    }

    /// <summary>
    /// Builds sids 1..count and forwards them, so count 3 gives {1, 2, 3}; zero or negative counts
    /// only log.
    /// </summary>
    public void Inits(int count)
    {
        if (count > 0)
        {
            _sidList = new List<int>();
            for (int i = 1; i < count+1; i++)
            {
                _sidList.Add(i);
            }
            Inits(_sidList);
        }
        else
        {
            Debug.Log(string.Format("[{0}]{1}", GetType(), "нет элементов скролла... не надо так=)"));
        }
    }

    /// <summary>
    /// инициализация скрола и всего его содержимого
    /// </summary>
    /// <param name="sidList"></param>
    public void Inits(List<int> sidList)
    {
        if (sidList == null || sidList.Count <= 0)
        {
            Debug.Log(string.Format("[{0}]{1}", GetType(), "пустой лист сидов... не надо так=)"));
            return;
        }

        _sidList = sidList;
        if (_sidList != null && _sidList.Count > 0)
        {
            _itemCount = _sidList.Count;
        }


        if (_itemCount <= 0)
        {
            Debug.Log(string.Format("[ScrollView]ERROR: {0}", "Items null"));
            return;
        }

        // The viewport length along the scroll axis becomes both the view size and the group size,
        // so one group fills the viewport.
        _scrolViewSize = _scrollDirection == ScrollDirection.Horisontal ? _scrollView.rect.width : _scrollView.rect.height;
        _scrollGroupSize = _scrolViewSize;

        // Clamped to at least 1 so the group count and the item size formula below never divide by
        // zero.
        _scrollCountItemInGroup = Mathf.Max(1, _scrollCountItemInGroup);

        // Rounded up so a partial last group still counts: 10 items at 4 per group give 3 groups.
        _groupCount = Mathf.CeilToInt((float)_itemCount / _scrollCountItemInGroup);


        // Old markers are destroyed first so repeated Inits calls do not stack them.
        if (_scrollPageItems.Length > 0)
        {
            for (int i = 0; i < _scrollPageItems.Length; i++)
            {
                Destroy(_scrollPageItems[i]);
            }
        }

        //если активна(запрошена) страничная навигация
        if (_IsScrollPagesEnable && _groupCount > 1)
        {
            //если есть шаблонный элемент и его коробка
            if (_scrollPageItem != null && _scrollPagesGrid != null)
            {
                float gridWidth = _scrollPagesGrid.GetComponent<RectTransform>().rect.width;
                float itemPageWidth = _scrollPageItem.GetComponent<RectTransform>().rect.width;
                // How many markers fit, each taking its width plus 10 units: a 400-wide grid and a
                // 30-wide marker give floor(400 / 40) = 10.
                _scrollPageMaxCount = Mathf.FloorToInt(gridWidth / (itemPageWidth + 10.0f));
                
                //ререиницыализация страниц скрола
                _scrollPageItems = new GameObject[Mathf.Min(_scrollPageMaxCount, _groupCount)];

                _firstPage = 0;
                // The marker window starts at group 0 and spans as many groups as there are
                // markers.
                _lastPage = _scrollPageItems.Length - 1;

                //инициализация элементов, контроллеров страниц
                for (int i = 0; i < _scrollPageItems.Length; i++)
                {
                    _scrollPageItems[i] = Instantiate(_scrollPageItem, _scrollPagesGrid);
                    _scrollPageItems[i].transform.localScale = Vector3.one;
                    _scrollPageItems[i].name = string.Format("{0}_{1}", _scrollPageItem.name, i + 1);
                    IScrollPage controleller = _scrollPageItems[i].GetComponent<IScrollPage>();
                    controleller.Init(i, this);                    
                    controleller.SetActive(false);
                    // When groups outnumber markers, the last marker is switched to its overflow
                    // form instead of a group number.
                    if (i == (_scrollPageItems.Length - 1) && _scrollPageMaxCount < _groupCount)
                    {
                        controleller.OverCount();
                    }
                }
            }
            else
            {
                Debug.Log(string.Format("[{0}]Error: {1}.", GetType(), "PageItem or PageGrid null"));
                _IsScrollPagesEnable = false;
            }
        }


        _scrollButtonPreviousShift.SetActive(false);
        // At group 0 there is nothing before, and there is a next group only when there are at
        // least two.
        _scrollButtonNextShift.SetActive(_groupCount <= 1 ? false : true);

        _itemIndexPrevious = -1;
        // The pool holds at most as many views as there are items; with 6 views and 20 items the
        // bounds start at -1 and 6, framing list entries 0..5.
        _itemIndexNext = Mathf.Min(_scrollItemPrefabs.Length, _itemCount);

        _scrollItemPrefabsActive = _itemIndexNext;

        _itemHolders = new IScrollItem[_scrollItemPrefabsActive];

        // Fits _scrollCountItemInGroup views and their gaps into one group: (844 - 10) / 4 - 10 =
        // 198.5.
        _scrollItemSize = (_scrollGroupSize - _scrollSpaseBetwenItem) / _scrollCountItemInGroup - _scrollSpaseBetwenItem;

        // Only the length along the scroll axis is computed; the cross-axis length is copied from
        // the first pool view.
        Vector2 _scrollItemsSize = _scrollDirection == ScrollDirection.Horisontal ? new Vector2(_scrollItemSize, _scrollItemPrefabs[0].sizeDelta.y) : new Vector2(_scrollItemPrefabs[0].sizeDelta.x, _scrollItemSize);

        for (int i = 0; i < _scrollItemPrefabs.Length; i++)
        {
            if (i < _scrollItemPrefabsActive)
            {
                _scrollItemPrefabs[i].gameObject.SetActive(true);
                _itemHolders[i] = _scrollItemPrefabs[i].GetComponent<IScrollItem>();
                if (i < _sidList.Count)
                {
                    ItemReload(i, _sidList[i]);
                }
                else
                {
                    Debug.Log("Нарушен скрол i =" + i + " array length " + _sidList.Count);
                }
                _scrollItemPrefabs[i].sizeDelta = _scrollItemsSize;
                // Each view starts one stride (item size plus spacing) after the one before,
                // offset by one spacing: with 198.5 and 10 the views sit at x = 10, 218.5, 427 and
                // so on, or at the negatives of these in y when vertical.
                _scrollItemPrefabs[i].anchoredPosition = _scrollDirection == ScrollDirection.Horisontal ?
                    new Vector2(i * (_scrollItemSize + _scrollSpaseBetwenItem) + _scrollSpaseBetwenItem, _scrollItemPrefabs[i].anchoredPosition.y) :
                    new Vector2(_scrollItemPrefabs[i].anchoredPosition.x, i * -(_scrollItemSize + _scrollSpaseBetwenItem) - _scrollSpaseBetwenItem);
            }
            else
            {
                // Views beyond the item count stay hidden and are never recycled.
                _scrollItemPrefabs[i].gameObject.SetActive(false);
            }
        }
        _scrollContentField.anchoredPosition = Vector2.zero;

        _currentGroupIndex = 0;
        // Reset to -1 so the call below highlights marker 0 without sliding the window.
        _currentPage = -1;

        SelectCurrentPage(_currentGroupIndex);

        // Syncing the previous position to the reset content keeps the next UpdateScroll from
        // treating the reset as movement.
        _currentContentPosition = _contentPositionPrevious = _scrollDirection == ScrollDirection.Horisontal ? _scrollContentField.anchoredPosition.x : _scrollContentField.anchoredPosition.y;
        _isScrollMove = false;
    }

    /// <summary>
    /// устанока активной страницы в навигаторе
    /// </summary>
    /// <param name="currentPage"></param>
    void SelectCurrentPage(int currentPage)
    {
        // Runs only when the page changes and markers exist for more than one group.
        if (_currentPage != currentPage && _IsScrollPagesEnable && _groupCount > 1)
        {
            // The window slides only when it does not already cover every group.
            if ((_lastPage < _groupCount - 1) || (_firstPage > 0))
            {
                //если не перзая инициализация
                if (_currentPage != -1)
                {
                    bool needReload = false;
                    //сдвиг вперед
                    if (currentPage > _lastPage - 4)
                    {
                        if (_lastPage < _groupCount - 1)
                        {
                            _lastPage++;
                            _firstPage++;
                            needReload = true;
                        }
                    }
                    //сдвиг назад
                    else if (currentPage < _firstPage + 4)
                    {
                        if (_firstPage > 0)
                        {
                            _lastPage--;
                            _firstPage--;
                            needReload = true;
                        }
                    }


                    // Keeps the window inside 0.._groupCount - 1.
                    if (_lastPage > (_groupCount - 1))
                    {
                        _lastPage = _groupCount - 1;
                    }

                    if (_firstPage < 0)
                    {
                        _firstPage = 0;
                    }


                    if (needReload)
                    {
						// Relabels markers from _firstPage: a leading overflow marker hides group
						// _firstPage, so numbering resumes one later, and a trailing overflow
						// marker stays while groups remain past _lastPage. With _firstPage 1,
						// _lastPage 8, 8 markers and 12 groups, markers 0 and 7 are overflow and
						// markers 1..6 show groups 2..7.
						int k = _firstPage;

						for (int i = 0; i < _scrollPageItems.Length; i++)
						{
							IScrollPage controleller = _scrollPageItems[i].GetComponent<IScrollPage>();

							if (i == 0 && _firstPage > 0) 
							{
								k++;
								controleller.OverCount ();
							} 
							else if (i == _scrollPageItems.Length - 1 && _lastPage < _groupCount-1)
							{
								controleller.OverCount ();
							}
							else 
							{
								controleller.Init (k, this);
								k++;
							}
                        }
                    }
                }
            }

            // Highlights the marker whose Sid equals the group; _currentPage changes only when
            // such a marker is found, so a group hidden behind an overflow marker leaves it as it
            // was.
            foreach (var pageItemGO in _scrollPageItems)
            {
                IScrollPage pageItem = pageItemGO.GetComponent<IScrollPage>();
                if (pageItem.Sid == currentPage)
                {
                    pageItem.SetActive(true);
                    _currentPage = currentPage;
                }
                else
                {
                    pageItem.SetActive(false);
                }
            }
        }
    }


    void Update()
    {
        UpdateScroll();
    }

    /// <summary>
    /// сохранение координат мыши при старте и завершении перетаскивания для определения направления вектора
    /// </summary>
    /// <param name="start"></param>
    void ScrollSwipeDirection(bool start)
    {
        // Called with true on drag start to record the pointer, and with false on release to
        // classify the gesture.
        if (start)
        {
            _mousePostitionPrevious = InputScreenUI.MousePositionUI();
        }

        if (!start)
        {
            float deltaSwipe = 0;
            // Horizontal delta is end minus start x, while vertical delta is start minus end y, so
            // the sign convention flips between the axes.
            deltaSwipe = _scrollDirection == ScrollDirection.Horisontal ? InputScreenUI.MousePositionUI().x - _mousePostitionPrevious.x : _mousePostitionPrevious.y - InputScreenUI.MousePositionUI().y;
            
            // Movements of 30 units or less leave _swipe unchanged, so short drags do not change
            // group; otherwise a negative delta maps to enum value 0 and a positive one to value
            // 1.
            if (Mathf.Abs(deltaSwipe) > 30.0f)
            {
                _swipe = (SwipeDirection)(deltaSwipe < 0 ? 0 : 1);
            }
        }
    }

  
    /// <summary>
    /// смена индексов союзанных объектов при перемещение прототипа
    /// </summary>
    /// <param name="next"></param>
    /// <param name="itemIndex"></param>
    void ItemIndexChange(bool next, int itemIndex)
    {
        // A view that wrapped to the trailing end takes the sid after the last loaded one, and a
        // view that wrapped to the leading end takes the one before the first; out-of-range
        // indices load sid 0, which hides the view.
        if (next)
        {
            if (_itemIndexNext < _itemCount && _itemIndexNext >= 0)
            {
                ItemReload(itemIndex, _sidList[_itemIndexNext]);                
            }
            else
            {
                ItemReload(itemIndex, 0);                
            }
        }
        else
        {
            if (_itemIndexPrevious >= 0 && _itemIndexPrevious < _itemCount)
            {
                ItemReload(itemIndex, _sidList[_itemIndexPrevious]);                
            }
            else
            {
                ItemReload(itemIndex, 0);                
            }
        }


        // Both bounds move together, so the pool always frames a contiguous run: with bounds -1
        // and 6, a forward wrap loads entry 6 and leaves the bounds at 0 and 7.
        int coeff = next ? 1 : -1;
        _itemIndexPrevious += coeff;
        _itemIndexNext += coeff;
    }

    void ItemReload(int indexItem,int sid)
    {
        // Sid 0 hides the view without calling Init; any other sid shows the view and loads that
        // sid.
        if (sid != 0)
        {
            _itemHolders[indexItem].SetVisible(true);
            _itemHolders[indexItem].Init(sid);
        }
        else
        {
            _itemHolders[indexItem].SetVisible(false);
        }
    }

    /// <summary>
    /// перемещение элента из начала в конец, для горизонтального скролла
    /// </summary>
    void UpdateScrollItemHorisontal()
    {
        // A single-group list never recycles its views.
        if (_groupCount > 1)
        {
            for (int i = 0; i < (_scrollItemPrefabsActive); i++)
            {
                float tempContentPositionX = _scrollItemPrefabs[i].anchoredPosition.x;
                // Content x grows negative as the list moves forward, so -_currentContentPosition
                // + _scrolViewSize is the viewport's far edge in content coordinates; a view past
                // it moves back by the pool span and takes the previous sid.
                if (tempContentPositionX > (-_currentContentPosition + _scrolViewSize))
                {
                    Vector2 tempContentPosition = new Vector2(tempContentPositionX - (_scrollItemSize + _scrollSpaseBetwenItem) * _scrollItemPrefabsActive, _scrollItemPrefabs[i].anchoredPosition.y);
                    _scrollItemPrefabs[i].anchoredPosition = tempContentPosition;
                    ItemIndexChange(false, i);
                    // At most one view moves per call, and calls happen only on frames where the
                    // content position changed.
                    break;
                }

                // A view trailing behind by more than the pool span minus the viewport moves
                // forward by the pool span and takes the next sid. With 5 views of 198.5 and
                // spacing 10 the span is 1042.5; at content x -300 the limit is 300 - 1052.5 + 844
                // = 91.5, so a view at x 10 jumps to 1052.5.
                if (tempContentPositionX < (-_currentContentPosition - (_scrollItemPrefabsActive * (_scrollItemSize + _scrollSpaseBetwenItem) + _scrollSpaseBetwenItem) + _scrolViewSize))
                {
                    Vector2 tempContentPosition = new Vector2(tempContentPositionX + _scrollItemPrefabsActive * (_scrollItemSize + _scrollSpaseBetwenItem), _scrollItemPrefabs[i].anchoredPosition.y);
                    _scrollItemPrefabs[i].anchoredPosition = tempContentPosition;
                    ItemIndexChange(true, i);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// перемещение элементов из верха в конец и наоборо, для вертикального скрола
    /// </summary>
    void UpdateScrollItemVertical()
    {
        if (_groupCount > 1)
        {
            for (int i = 0; i < (_scrollItemPrefabsActive); i++)
            {
                float tempContentPositionY = _scrollItemPrefabs[i].anchoredPosition.y;
                // Vertical views have negative y and content y grows as the list moves forward; a
                // view more than one stride plus one spacing above the top edge moves down by the
                // pool span and takes the next sid.
                if (tempContentPositionY > (-_currentContentPosition + (_scrollItemSize + _scrollSpaseBetwenItem) + _scrollSpaseBetwenItem))
                {
                    Vector2 tempContentPosition = new Vector2(_scrollItemPrefabs[i].anchoredPosition.x, tempContentPositionY - _scrollItemPrefabsActive * (_scrollItemSize + _scrollSpaseBetwenItem));
                    _scrollItemPrefabs[i].anchoredPosition = tempContentPosition;
                    ItemIndexChange(true, i);
                    break;
                }
                // A view whose y is below the viewport's bottom edge, -_currentContentPosition -
                // _scrolViewSize, moves up by the pool span and takes the previous sid.
                if (tempContentPositionY < (-_currentContentPosition - _scrolViewSize))
                {
                    Vector2 tempContentPosition = new Vector2(_scrollItemPrefabs[i].anchoredPosition.x, tempContentPositionY + (_scrollItemSize + _scrollSpaseBetwenItem) * _scrollItemPrefabsActive);
                    _scrollItemPrefabs[i].anchoredPosition = tempContentPosition;
                    ItemIndexChange(false, i);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// обновление состояния скрола
    /// </summary>
    void UpdateScroll()
    {
        _currentContentPosition = _scrollDirection == ScrollDirection.Horisontal ? _scrollContentField.anchoredPosition.x : _scrollContentField.anchoredPosition.y;

        // Recycling and closing the tip happen only on frames where the content actually moved.
        if (_currentContentPosition != _contentPositionPrevious)//проверка на движение скрола
        {
            TipWindowUI.OnDestroyTip(null);
            if (_scrollDirection == ScrollDirection.Horisontal)
            {
                UpdateScrollItemHorisontal();
            }
            else
            {
                UpdateScrollItemVertical();
            }
            _contentPositionPrevious = _currentContentPosition;
        }

        if (_dragScroll)
        {
            // Applies the pointer movement since the last frame to the content: if the pointer
            // went from 500 to 470, content at -100 goes to -100 - 30 = -130.
            _scrollContentField.anchoredPosition = _scrollDirection == ScrollDirection.Horisontal ?
                new Vector2(_currentContentPosition - (MousePositionToDrag - InputScreenUI.MousePositionUI().x), _scrollContentField.anchoredPosition.y) : 
                new Vector2(_scrollContentField.anchoredPosition.x, _currentContentPosition - (MousePositionToDrag - InputScreenUI.MousePositionUI().y));

            MousePositionToDrag = _scrollDirection == ScrollDirection.Horisontal ? InputScreenUI.MousePositionUI().x : InputScreenUI.MousePositionUI().y;
        }

        // A classified swipe is acted on only after the drag ends; _swipe is then cleared every
        // frame, so one release triggers one shift.
        if (_dragScroll == false && _swipe != SwipeDirection.Default)
        {
            ShiftGroup(_swipe != SwipeDirection.Default ? _swipe : SwipeDirection.Default);                    
        }
        _swipe = SwipeDirection.Default;        
    }

    /// <summary>
    /// команды скролинга вне скрола
    /// </summary>
    /// <param name="swipeDirection"></param>
    public void ShiftGroup(SwipeDirection swipeDirection)
    {
        // Ignored while a move is running; DragScroll clears the flag, so a drag cancels a running
        // move and allows the next one.
        if (!_isScrollMove)
        {
            //последующая ифинициализация смены группы
            _isScrollMove = true;

            // Values other than Previous and Next leave the index unchanged, so the content snaps
            // back to the current group.
            switch (swipeDirection)
            {
                //предыдущая группа
                case (SwipeDirection.Previous):
                    if (_currentGroupIndex > 0)
                    {
                        _currentGroupIndex--;
                    }
                    break;
                //последующая группа
                case (SwipeDirection.Next):
                    if (_currentGroupIndex < _groupCount - 1)
                    {
                        _currentGroupIndex++;
                    }
                    break;
            }
            _scrollButtonPreviousShift.SetActive(_currentGroupIndex > 0 ? true : false);
            _scrollButtonNextShift.SetActive(_currentGroupIndex < _groupCount - 1 ? true : false);
            SelectCurrentPage(_currentGroupIndex);
            // Any earlier TranslateGroup is stopped before the new one starts.
            StopAllCoroutines();
            StartCoroutine(TranslateGroup(false));
        }
    }

    /// <summary>
    /// команды скролинга по именам
    /// </summary>
    /// <param name="direction"></param>
    public void ShiftGroup(string direction)
    {
        // Strings other than "Next" and "Previous" do nothing.
        switch (direction)
        {
            case ("Next"):
                ShiftGroup(SwipeDirection.Next);
                break;
            case ("Previous"):
                ShiftGroup(SwipeDirection.Previous);
                break;
        }
    }

    /// <summary>
    /// команды моментального скрола к группе
    /// </summary>
    /// <param name="group"></param>
    public void ShiftGroup(int group)
    {
        if (!_isScrollMove)
        {
            //последующая ифинициализация смены группы
            _isScrollMove = true;
            // Used as given, without the clamping of the SwipeDirection overload, so callers keep
            // it within 0.._groupCount - 1.
            _currentGroupIndex = group;


            _scrollButtonPreviousShift.SetActive(_currentGroupIndex > 0 ? true : false);
            _scrollButtonNextShift.SetActive(_currentGroupIndex < _groupCount - 1 ? true : false);
            SelectCurrentPage(_currentGroupIndex);
            StopAllCoroutines();
            StartCoroutine(TranslateGroup(true));
        }
    }

    /// <summary>
    /// процесс скроления группы в зависимости от типа
    /// </summary>
    /// <param name="momental">true - быстрое перемещение, false - плавное</param>
    /// <returns></returns>
    IEnumerator TranslateGroup(bool momental = false)
    {
        // Horizontal targets step by the group size minus the spacing: group 2 with 844 and 10
        // gives x = -1668. Vertical targets use the same step in positive y.
        var _nextPosition = _scrollDirection == ScrollDirection.Horisontal ?
            new Vector2(-(_currentGroupIndex * (_scrollGroupSize - _scrollSpaseBetwenItem)), _scrollContentField.anchoredPosition.y) :
            new Vector2(_scrollContentField.anchoredPosition.x, _currentGroupIndex * (_scrollGroupSize - _scrollSpaseBetwenItem));

        // The target along the scroll axis, compared each frame against _currentContentPosition,
        // which UpdateScroll refreshes.
        var _nextPositionChange = _scrollDirection == ScrollDirection.Horisontal ? _nextPosition.x : _nextPosition.y;

        while (_isScrollMove)
        {            
            // Closer than 5 units, the content snaps to the target and the loop ends.
            if (Mathf.Abs(_currentContentPosition - _nextPositionChange) > 5.0f)
            {
                if (!momental)
                {
                    // A factor of _scrollElastic * Time.deltaTime eases out: each frame covers the
                    // same small fraction of the remaining distance.
                    _scrollContentField.anchoredPosition = Vector2.Lerp(_scrollContentField.anchoredPosition, _nextPosition, _scrollElastic * Time.deltaTime);
                }
                else
                {
                    _scrollContentField.anchoredPosition = Vector2.MoveTowards(_scrollContentField.anchoredPosition, _nextPosition, _scrollElastic * 600.0f * Time.deltaTime);
                    // Fast mode moves at constant speed until the target is within one viewport
                    // length, then hands over to the easing Lerp.
                    if (Mathf.Abs(_currentContentPosition - _nextPositionChange) < _scrolViewSize)
                    {
                        momental = false;                        
                    }
                }
            }
            else
            {
                _scrollContentField.anchoredPosition = _nextPosition;
                // Clearing the flag ends this loop and lets ShiftGroup start new moves.
                _isScrollMove = false;
            }
            yield return null;
        }
    }

    /// <summary>
    /// устанавливает режим перетаскивания скрола
    /// </summary>
    /// <param name="drag"></param>
    public void DragScroll(bool drag)
    {
        _dragScroll = drag;
        // Recording the pointer here makes the delta on the first drag frame zero.
        MousePositionToDrag = _scrollDirection == ScrollDirection.Horisontal ? InputScreenUI.MousePositionUI().x : InputScreenUI.MousePositionUI().y;
        // Ends any running TranslateGroup on its next iteration.
        _isScrollMove = false;
        ScrollSwipeDirection(drag);
        if (drag) 
        {
            TipWindowUI.OnDestroyTip(null);
        }
    }

 }
