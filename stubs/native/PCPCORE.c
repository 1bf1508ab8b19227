/*
 * Stand-in for the licence library PCPCORE, which cannot be had here. It always refuses:
 * the licence block it returns is all zeros (application locked, no demo, no counts), the
 * counters cannot be changed and every extension code is refused. No input, setting, file or
 * date makes it answer otherwise.
 */
#include <stdlib.h>
#include <string.h>

#define LICENSEINFO_FIELDS 35              /* 35 unsigned ints, as BelmeRia.LICENSEINFO */
#define PCGI_ERROR_INVALID_ACTIVATION_CODE 3

void *QueryLicense(unsigned char *pFeatureKey)
{
    if (pFeatureKey != NULL)
        memcpy(pFeatureKey, "00000000000000000000000000000000", 33);
    return calloc(LICENSEINFO_FIELDS, sizeof(unsigned int));
}

void FreeLicenseInfo(void *pInfo)
{
    free(pInfo);
}

int UpdateCounter(int index, int iValue)
{
    return 0;
}

void GetCount(int iCount, unsigned char *pBuffer)
{
}

int SetCount(void *pBuffer)
{
    return 0;
}

int Extend(unsigned char *pCode, int iExtendPeriod)
{
    return PCGI_ERROR_INVALID_ACTIVATION_CODE;
}
