/*
 * Plain stand-in for the PDF engine PDFNetC, which cannot be had here. It exports the calls that
 * the wrapper fragment (004_pdftron) imports and answers with neutral values: iterators are at
 * their end, destructors free nothing, the engine starts. No rendering is done. The document
 * work of the program runs through the managed classes in stubs/pdftron.
 */
#include <stdlib.h>

void delete(void *p) { free(p); }
void *PDFDocGetSDFDoc(void *doc) { return NULL; }
void NTreeNodeNext(void *node) { }
unsigned char NTreeNodeEqual(void *a, void *b) { return a == b; }

int __crt_dll_initialize(void) { return 1; }
void PDFNetInitialize(void) { }
void PDFNetSetColorManagement(unsigned char enable) { }

static unsigned short empty_ustring[1];
unsigned short *UString_c_str(void *str) { return empty_ustring; }
unsigned int UString_length(void *str) { return 0; }
void UString_reserve(void *str, int size, int grow) { }

/* Both overloads (pointer and length, or string, offset and count) leave the string as it is. */
void *StdStringAssign(void *str) { return str; }
void StdVectorUCResize(void *vector, unsigned int size, unsigned char val) { }
void StdVectorDoubleResize(void *vector, unsigned int size, double val) { }

/* A list sentinel whose next and previous links point at itself. */
void *StdListPageBuyNode(void *list)
{
    void **node = calloc(1, 64);
    node[0] = node;
    node[1] = node;
    return node;
}
void StdListPageClear(void *list) { }
void PageCopyConstruct(void *page, void *other) { }

void *FDFFieldIteratorCurrent(void *itr) { return NULL; }
void FDFFieldIteratorNext(void *itr) { }
void FDFFieldIteratorAdvance(void *itr, int n) { }
unsigned char FDFFieldIteratorNotEqual(void *itr, void *other) { return 0; }
void *FieldIteratorCurrent(void *itr) { return NULL; }
void FieldIteratorNext(void *itr) { }
void FieldIteratorAdvance(void *itr, int n) { }
unsigned char FieldIteratorNotEqual(void *itr, void *other) { return 0; }
void *PageIteratorCurrent(void *itr) { return NULL; }
void PageIteratorNext(void *itr) { }
void PageIteratorPrev(void *itr) { }
void PageIteratorAdvance(void *itr, int n) { }
unsigned char PageIteratorNotEqual(void *itr, void *other) { return 0; }
void *CharIteratorCurrent(void *itr) { return NULL; }
void CharIteratorNext(void *itr) { }
unsigned char CharIteratorNotEqual(void *itr, void *other) { return 0; }
int GSChangesIteratorCurrent(void *itr) { return 0; }
void GSChangesIteratorNext(void *itr) { }
unsigned char GSChangesIteratorNotEqual(void *itr, void *other) { return 0; }

void FDFDocDestructor(void *p) { }
void FieldDestructor(void *p) { }
void FieldIteratorDestructor(void *p) { }
void PDFDocDestructor(void *p) { }
void ColorPtDestructor(void *p) { }
void ResourceHandleDestructor(void *p) { }
void ResourceHandleAssign(void *p, void *other) { }
void ElementReaderDestructor(void *p) { }
void ElementWriterDestructor(void *p) { }
void ElementBuilderDestructor(void *p) { }
void PDFRasterizerDestructor(void *p) { }
void PDFDrawDestructor(void *p) { }
void PDFViewCtrlErrorCallbackDataDestructor(void *p) { }
void CurrPageCallbackDataDestructor(void *p) { }
void PDFViewDestructor(void *p) { }
void NTreeNodeDestructor(void *p) { }
void DictMapConstIterDec(void *p) { }
void DictMapConstIterInc(void *p) { }
