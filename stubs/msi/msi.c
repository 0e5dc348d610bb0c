/* Stands in for Windows Installer's msi.dll: MsiEnumRelatedProducts over a plain list of installed
   products, one "UPGRADE-CODE PRODUCT-CODE" pair a line, in the file that MSI_PRODUCTS names. */
#include <stdio.h>
#include <string.h>
#include <stdlib.h>

#define ERROR_SUCCESS 0
#define ERROR_NO_MORE_ITEMS 259

int MsiEnumRelatedProducts(const char *upgradeCode, int reserved, int index, char *productCode)
{
    const char *path = getenv("MSI_PRODUCTS");
    char upgrade[256], product[256];
    FILE *list;
    int found = 0;

    productCode[0] = '\0';
    if (path == NULL || (list = fopen(path, "r")) == NULL)
        return ERROR_NO_MORE_ITEMS;
    while (fscanf(list, "%255s %255s", upgrade, product) == 2) {
        if (strcmp(upgrade, upgradeCode) == 0 && found++ == index) {
            strcpy(productCode, product);
            fclose(list);
            return ERROR_SUCCESS;
        }
    }
    fclose(list);
    return ERROR_NO_MORE_ITEMS;
}
