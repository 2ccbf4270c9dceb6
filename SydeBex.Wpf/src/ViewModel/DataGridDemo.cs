/*
 * Holds a fixed set of room records and exposes them both as an observable collection and as the
 * WPF default collection view over it, together with one current record. The constructor seeds the
 * rows through primeData, which must create the collection before it takes the view. Each public
 * property raises a change notification through the base class only when a different reference is
 * assigned, while the collection itself reports rows as they are added.
 */
using System.Collections.ObjectModel;
using System.Windows.Data;

namespace SydeBex.Wpf.ViewModel;

public class DataGridDemo:BaseViewModel
{
    /// <summary>
    /// These backing fields are public, so writing them directly skips the setters and their change
    /// notification.
    /// </summary>
    public ObservableCollection<tada> _tadas;
    public CollectionView _tadasView;
    private tada _currenttada;
    public DataGridDemo()
    {
        // Seeding runs on construction, so every instance starts with the 22 rows below.
        primeData();
    }
    /// <summary>
    /// Appends 22 rows. A second call keeps the existing collection, appends another 22 and gets
    /// back the same default view.
    /// </summary>
    public void primeData()
    {
        if (tadas == null)
        {
            // Creation goes through the property, so it raises the tadas notification.
            tadas = new();
        }
        tadas.Add(new tada()
        {
            id = 1, Building = "A1", DoorNo = "A100", Level = "B", RoomType = "Office"
        });
        tadas.Add(new tada()
        {
            id = 2, Building = "A1", DoorNo = "A101", Level = "C", RoomType = "TEST"
        });
        tadas.Add(new tada()
        {
            id =3, Building = "A2", DoorNo = "A102", Level = "B", RoomType = "WC"
        });
        tadas.Add(new tada()
        {
            id = 4, Building = "A2", DoorNo = "A103", Level = "A", RoomType = "Office"
        });
        // Level is left unset, so this row's Level is null.
        tadas.Add(new tada()
        {
            id = 5, Building = "A3", DoorNo = "A104", RoomType = "WC"
        });
        tadas.Add(new tada()
        {
            id = 6, Building = "A3", DoorNo = "A105", Level = "B", RoomType = "TEST"
        });
        // From here ids 3 and 4 alternate with the same values, so id does not identify a row.
        tadas.Add(new tada()
        {
            id = 3, Building = "A2", DoorNo = "A102", Level = "B", RoomType = "WC"
        });
        tadas.Add(new tada()
        {
            id = 4, Building = "A2", DoorNo = "A103", Level = "A", RoomType = "Office"
        });
        tadas.Add(new tada()
        {
            id = 3, Building = "A2", DoorNo = "A102", Level = "B", RoomType = "WC"
        });
        tadas.Add(new tada()
        {
            id = 4, Building = "A2", DoorNo = "A103", Level = "A", RoomType = "Office"
        });
        tadas.Add(new tada()
        {
            id = 3, Building = "A2", DoorNo = "A102", Level = "B", RoomType = "WC"
        });
        tadas.Add(new tada()
        {
            id = 4, Building = "A2", DoorNo = "A103", Level = "A", RoomType = "Office"
        });
        tadas.Add(new tada()
        {
            id = 3, Building = "A2", DoorNo = "A102", Level = "B", RoomType = "WC"
        });
        tadas.Add(new tada()
        {
            id = 4, Building = "A2", DoorNo = "A103", Level = "A", RoomType = "Office"
        });
        tadas.Add(new tada()
        {
            id = 3, Building = "A2", DoorNo = "A102", Level = "B", RoomType = "WC"
        });
        tadas.Add(new tada()
        {
            id = 4, Building = "A2", DoorNo = "A103", Level = "A", RoomType = "Office"
        });
        tadas.Add(new tada()
        {
            id = 3, Building = "A2", DoorNo = "A102", Level = "B", RoomType = "WC"
        });
        tadas.Add(new tada()
        {
            id = 4, Building = "A2", DoorNo = "A103", Level = "A", RoomType = "Office"
        });
        tadas.Add(new tada()
        {
            id = 3, Building = "A2", DoorNo = "A102", Level = "B", RoomType = "WC"
        });
        tadas.Add(new tada()
        {
            id = 4, Building = "A2", DoorNo = "A103", Level = "A", RoomType = "Office"
        });
        tadas.Add(new tada()
        {
            id = 3, Building = "A2", DoorNo = "A102", Level = "B", RoomType = "WC"
        });
        tadas.Add(new tada()
        {
            id = 4, Building = "A2", DoorNo = "A103", Level = "A", RoomType = "Office"
        });

        // The collection must exist before this call. For an ObservableCollection, GetDefaultView
        // returns a ListCollectionView, which is a CollectionView subclass, so the cast succeeds.
        tadasView = (CollectionView)CollectionViewSource.GetDefaultView(tadas);
    }
    public ObservableCollection<tada> tadas {
        get => _tadas;
        set
        {
            // This is a reference comparison, so assigning the same instance again raises nothing.
            if (_tadas !=value)
            {
                _tadas = value;
                OnPropertyChanged("tadas");
            }
        }
    }
    public CollectionView tadasView {
        get => _tadasView;
        set
        {
            if (_tadasView !=value)
            {
                _tadasView = value;
                OnPropertyChanged("tadasView");
            }
        }
    }
    public tada currenttada {
        get { return _currenttada; }
        set
        {
            // The notification fires only when a different reference is set; null to null is
            // ignored.
            if (_currenttada != value)
            {
                _currenttada = value;
                OnPropertyChanged(nameof(currenttada));
            }
                
        }
    }
}

/// <summary>
/// Plain record whose properties raise no notifications, so editing a row in place does not notify
/// bindings through the row itself.
/// </summary>
public class tada
{
    public int id { get; set; }
    public string DoorNo { get; set; }
    public string RoomType { get; set; }
    public string Building { get; set; }
    public string Level { get; set; }
}
