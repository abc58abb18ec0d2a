/*
 * Holds the mutable state of a drive-thru display. It keeps a three-step cycle of view modes and
 * lists of receipts, orders and photos, plus a paging offset that moves four receipts at a time.
 * Callers read and set the fields directly. The constructor starts in Order mode with empty lists
 * and null snapshots of the old orders and photos.
 */
using System.Collections.Generic;
using InterComponentContracts.Dto.Order;

namespace InterComponentContracts.Models;

public class DriveThruScreen
{
    public DriveThruScreen()
    {
        state = DriveThruScreenState.Order;

        receipts = new List<string>();
        orders = new List<OrderDto>();
        photos = new List<string>();
        oldOrders = null;
        oldPhotos = null;

        offset = 0;
        getPhotoIndex = 0;

        countChanged = false;
        saveOffset = false;
    }

    public DriveThruScreenState state;

    public List<string> receipts;
    public List<OrderDto> orders;
    public string notifiedCount;
    public bool countChanged;
    public bool saveOffset;

    public List<string> photos;

    /// <summary>
    /// Cycles Order to Photo to OrderAndPhoto and back to Order. Any other state value is left
    /// unchanged.
    /// </summary>
    public void NextState()
    {
        switch (state)
        {
            case DriveThruScreenState.Order:
                state = DriveThruScreenState.Photo;
                break;
            case DriveThruScreenState.Photo:
                state = DriveThruScreenState.OrderAndPhoto;
                break;
            case DriveThruScreenState.OrderAndPhoto:
                state = DriveThruScreenState.Order;
                break;
        }
    }

    public List<OrderDto> oldOrders;
    public List<string> oldPhotos;
    public int offset;
    public int getPhotoIndex;

    /// <summary>
    /// Advances only when at least one receipt lies past the next page. With 9 receipts the offset
    /// goes 0, 4, 8 and then stops, because 8 + 4 is not below 9.
    /// </summary>
    public void NextPage()
    {
        if (offset + 4 < receipts.Count)
            offset += 4;
    }

    public void PreviousPage()
    {
        if (offset >= 4)
            offset -= 4;
    }

    public ZeroShow ZeroCount;

    public enum ZeroShow
    {
        NonZero = 0,
        Zero = 1,
        ZeroShow = 2
    }
}
