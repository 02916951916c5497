/* Stand-in for the phone's ril.dll: the cell tower comes from the file celltower, "CELLID AREACODE",
 * in the folder named by WAMI_PHONE (default ./phone). Without that file RIL_Initialize fails. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef void (*RILRESULTCALLBACK)(uint32_t dwCode, intptr_t hrCmdID, const void *lpData, uint32_t cbData, uint32_t dwParam);

typedef struct {
    uint32_t cbSize, dwParams, dwMobileCountryCode, dwMobileNetworkCode, dwLocationAreaCode, dwCellID,
        dwBaseStationID, dwBroadcastControlChannel, dwRxLevel, dwRxLevelFull, dwRxLevelSub, dwRxQuality,
        dwRxQualityFull, dwRxQualitySub, dwIdleTimeSlot, dwTimingAdvance, dwGPRSCellID, dwGPRSBaseStationID,
        dwNumBCCH;
} RILCELLTOWERINFO;

typedef struct {
    RILRESULTCALLBACK result;
    uint32_t param;
} Ril;

#define RIL_RESULT_OK 1
#define E_FAIL ((intptr_t)(int32_t)0x80004005)

static FILE *open_celltower(void)
{
    const char *folder = getenv("WAMI_PHONE");
    char path[4096];
    snprintf(path, sizeof path, "%s/celltower", folder ? folder : "phone");
    return fopen(path, "r");
}

intptr_t RIL_Initialize(uint32_t dwIndex, RILRESULTCALLBACK pfnResult, void *pfnNotify,
                        uint32_t dwNotificationClasses, uint32_t dwParam, Ril **lphRil)
{
    FILE *f = open_celltower();
    *lphRil = NULL;
    if (!f) return E_FAIL;
    fclose(f);
    *lphRil = calloc(1, sizeof(Ril));
    (*lphRil)->result = pfnResult;
    (*lphRil)->param = dwParam;
    return 0;
}

/* Answers at once through the result callback; a command id of 1 or an error. */
intptr_t RIL_GetCellTowerInfo(Ril *hRil)
{
    RILCELLTOWERINFO info;
    FILE *f = open_celltower();
    if (!f) return E_FAIL;
    memset(&info, 0, sizeof info);
    info.cbSize = sizeof info;
    int read = fscanf(f, "%u %u", &info.dwCellID, &info.dwLocationAreaCode);
    fclose(f);
    if (read != 2) return E_FAIL;
    if (hRil->result) hRil->result(RIL_RESULT_OK, 1, &info, sizeof info, hRil->param);
    return 1;
}

intptr_t RIL_Deinitialize(Ril *hRil)
{
    free(hRil);
    return 0;
}
