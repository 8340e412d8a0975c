/*
 * Reads three paged lists from a device: door group ids, transaction entries and blacklist
 * entries. Each method sends the same read command again and again, with a one-byte block index
 * that starts at 0. It collects the items from each response and stops at the first empty item.
 * For the entry lists, it also stops at a response that has no list. Any exception ends the loop,
 * gets logged, and the items collected so far are returned, so callers get a partial or empty
 * array instead of an error.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using ObroRio.OssAccess.Domain.Devices;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Commands;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Data;
using GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.Responses;

namespace ObroRio.OssAccess.Components.Domain.Devices.Models;

public static class ComponentCommunicationExtensions
{
    /// <summary>
    /// Collects door group ids as ushort values widened to int, where a zero id marks the end of
    /// the list.
    /// </summary>
    public static async Task<int[]> DoorGroupIdListCommand(this IDeviceCommunicationHandler deviceCommunication,
        ILogger logger)
    {
        List<int> doorGroups = new();

        byte block = 0;
        bool nextBLock = true;
        try
        {
            while (nextBLock)
            {
                // The block index is the only payload byte and is advanced after use; being a
                // byte, it wraps from 255 back to 0.
                byte[] data = new[] { block++ };
                DeviceCommand command = new(GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.DeviceCommandResponseCode.ReadDoorGroupIdList, data);
                var ids = await deviceCommunication.SendReceiveAsync<ReadDoorGroupIdListResponse>(command);

                // In ids are 0 padding elements so are we converting two bytes to an ushort and
                // only data >0 are accepted. When a 0 element is found the a flag is set to stop next call.
                var convertedData = new ushort[(int)Math.Ceiling((decimal)ids.Listenblock.Length / 2)];
                // Copies the raw bytes into the ushort array so that each byte pair becomes one id
                // in the machine's byte order, and with an odd length one byte of the last ushort
                // stays zero. Example: on a little-endian machine the bytes 05 00 07 00 00 00 give
                // 5, 7 and 0, so 5 and 7 are kept and reading stops.
                System.Buffer.BlockCopy(ids.Listenblock, 0, convertedData, 0, ids.Listenblock.Length);

                foreach (var id in convertedData)
                {
                    if (id < 1)
                    {
                        // If a block holds no zero, the loop requests the next block.
                        nextBLock = false;
                        break;
                    }
                    else
                        doorGroups.Add(id);
                }
            }
            
        }
        catch (Exception e)
        {
            logger.LogError(e, "Could not load door groups");
        }

        return doorGroups.ToArray();
    }

    public static async Task<Transaction[]> TransactionListCommand(this IDeviceCommunicationHandler deviceCommunication,
        ILogger logger)
    {
        List<Transaction> transactions = new();

        byte block = 0;
        bool nextBLock = true;

        try
        {
            while (nextBLock)
            {
                var data = new[] { block++ };
                DeviceCommand command = new DeviceCommand(
                    GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.DeviceCommandResponseCode.ReadTransactionEntryList,
                    data);
                var trans = await deviceCommunication.SendReceiveAsync<ReadTransactionEntryListResponse>(command);
                // A response without a transaction list ends reading without adding anything from
                // it.
                if (!trans.TransactionList.HasValue)
                    break;

                foreach (var transaction in trans.TransactionList.Value.Entries)
                {
                    // The first empty entry ends both this block and any further requests, so
                    // later entries in the same block are never read.
                    if (transaction.isEmpty())
                    {
                        nextBLock = false;
                        break;
                    }
                    else
                        transactions.Add(transaction);
                }
            }
        }
        catch (Exception e)
        {
            logger.LogError(e, "Could not load transactions");
        }

        return transactions.ToArray();
    }

    public static async Task<BlackListEntry[]> BlacklistListCommand(this IDeviceCommunicationHandler deviceCommunication,
        ILogger logger)
    {
        List<BlackListEntry> entries = new();

        byte block = 0;
        bool nextBLock = true;

        try
        {
            while (nextBLock)
            {
                var data = new[] { block++ };
                var command = new DeviceCommand(
                    GalleTec.Protocols.SepProtocol.Core.Oss.Telegrams.DeviceCommandResponseCode.ReadBlacklistEntryList, data);
                var response = await deviceCommunication.SendReceiveAsync<ReadBlacklistEntryListResponse>(command);
                if (!response.BlackList.HasValue)
                    break;

                foreach (var entry in response.BlackList.Value.Entries)
                {
                    if (entry.isEmpty())
                    {
                        nextBLock = false;
                        break;
                    }
                    else
                        entries.Add(entry);
                }
            }
        }
        catch (Exception e)
        {
            logger.LogError(e, "Could not load black list");
        }

        return entries.ToArray();
    }
}
